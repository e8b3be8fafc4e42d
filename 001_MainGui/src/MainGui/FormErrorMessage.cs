/*
 * One window, made by Initialize, that collects messages. AddMessage only appends a line;
 * ShowMessage appends and brings the window up. Closing the window hides it, so the messages stay.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MainGui
{
    public class FormErrorMessage : Form
    {
        private static FormErrorMessage form;
        private TextBox tbxMessage = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };

        private FormErrorMessage()
        {
            Text = "メッセージ";
            ClientSize = new Size(480, 240);
            Controls.Add(tbxMessage);
            FormClosing += (sender, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Hide();
                }
            };
        }

        public static void Initialize()
        {
            form = new FormErrorMessage();
        }

        public static void AddMessage(string message)
        {
            form.tbxMessage.AppendText(DateTime.Now.ToString("HH:mm:ss") + " " + message + Environment.NewLine);
        }

        public static void ShowMessage(string message)
        {
            AddMessage(message);
            form.Show();
            form.Activate();
        }
    }
}
