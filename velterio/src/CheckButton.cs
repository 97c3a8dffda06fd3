/*
 * A button that cycles a three-state answer on each click, showing undetermined, yes or no text,
 * and that can set this state from saved text; its click handler is re-attached on parent change
 * only when it is not read-only.
 */
using System;
using Xamarin.Forms;

namespace velterio
{
    public class CheckButton : Button
    {

        public CheckButton()
        {
            Clicked += swapChecked;
        }

        public bool IsReadOnly { get; set; }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // Removing first leaves at most one handler attached; IsReadOnly is read only here.
            Clicked -= swapChecked;
            if (Parent != null && !IsReadOnly)
                Clicked += swapChecked;
        }


        public int _status = 0;
        string _defaultString = "yes/no";
        string yesString = "yes";
        string noString = "no";
        void swapChecked(object sender, EventArgs e)
        {
            SetStatus((_status+1) % 3);
        }

        public void SetStatus(int status)
        {
            _status = status;
            //0 is undetermined
            //1 is true
            //2 is false
            if (status == 0)
            {
                Text = _defaultString;
            }
            else if (status == 1)
            {
                Text = yesString;
            }
            else if (status == 2)
            {
                Text = noString;
            }
        }

        internal void TrySetText(string text)
        {
            // Empty text gives 0, exactly "yes" gives 1, and any other text gives 2.
            if (String.IsNullOrEmpty(text))
                SetStatus(0);
            else if (text == yesString)
                SetStatus(1);
            else
                SetStatus(2);

        }
    }
}
