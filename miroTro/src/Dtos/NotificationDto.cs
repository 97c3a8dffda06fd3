namespace miroTro.Dtos
{
    /// <summary>
    /// A received notification as it is kept on the device.
    /// </summary>
    public class NotificationDto
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
