/*
 * Builds a window holding one editor for a list of integers. The editor starts from 1, 5 and 10,
 * limited to 0–100, and each committed change is printed with its on/off state.
 */
using System;
using System.Windows.Forms;
using sellarel.nive2.effects;

namespace Example
{
    /// <summary>
    /// 整数配列プロパティのエディットコントロールをフォームに置くサンプル
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var control = new SwitchableIntListPropertyEditControl("Values", 1, true, false);
            var property = new SwitchableIntArrayProperty("Values", new[] { 1, 5, 10 }, true, 0, 100);
            control.DefaultProperty = property;
            control.Property = property;
            // Property is read again inside the handler because each commit replaces it with a new
            // object.
            control.PropertyChanged += (sender, e) =>
            {
                Console.WriteLine("Values: {0} ({1})", control.Property, control.Property.Valid ? "on" : "off");
            };

            var form = new Form();
            form.Text = "Example";
            control.Width = form.ClientSize.Width;
            control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            form.Controls.Add(control);
            Application.Run(form);
        }
    }
}
