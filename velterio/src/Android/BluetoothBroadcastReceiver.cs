/*
 * Handles Bluetooth broadcasts, acting only on the device-found action.
 */
using Android.Content;
using Android.Bluetooth;
using Android.Widget;

namespace velterio.Android
{
    class BluetoothBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            string action = intent.Action;
            if (BluetoothDevice.ActionFound.Equals(action))
            {
                // ExtraDevice carries the discovered BluetoothDevice.
                BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                string deviceName = device.Name;
                string deviceHardwareAddress = device.Address; // MAC address
            }
        }
    }
}
