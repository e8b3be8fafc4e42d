/*
 * Dialog that changes the colour and width of SelectedPen. OK writes them into the pen itself, so
 * whoever holds the pen draws with the new settings; Cancel leaves it as it was.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MainGui
{
    public class FormSelectGraphLine : Form
    {
        /// <summary>
        /// DisplayMember "Name" makes the list show each Color's Name property rather than its full
        /// ToString text.
        /// </summary>
        private ComboBox cbxColor = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name", Location = new Point(60, 12), Width = 152 };
        /// <summary>
        /// The width is limited to 1 through 10, and OK casts the decimal value to the float the
        /// pen uses.
        /// </summary>
        private NumericUpDown nudWidth = new NumericUpDown { Minimum = 1, Maximum = 10, Location = new Point(60, 44), Width = 80 };
        private Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(12, 80) };
        private Button btnCancel = new Button { Text = "キャンセル", DialogResult = DialogResult.Cancel, Location = new Point(100, 80) };

        public Pen SelectedPen { get; set; }

        public FormSelectGraphLine()
        {
            Text = "グラフ線の選択";
            ClientSize = new Size(224, 116);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            cbxColor.Items.AddRange(new[] { Color.Black, Color.Red, Color.Blue, Color.Green, Color.Orange, Color.Magenta, Color.Cyan, Color.Gray }.Cast<object>().ToArray());
            Controls.AddRange(new Control[] { new Label { Text = "色", Location = new Point(12, 15), Width = 44 }, cbxColor,
                new Label { Text = "太さ", Location = new Point(12, 47), Width = 44 }, nudWidth, btnOk, btnCancel });
            Load += (sender, e) =>
            {
                // SelectedPen must be set before the form loads, because this handler reads it. A
                // pen colour that is not one of the eight listed matches no item, so the combo box
                // shows no selection.
                cbxColor.SelectedItem = SelectedPen.Color;
                // A pen width outside 1 to 10 makes the NumericUpDown setter throw
                // ArgumentOutOfRangeException here.
                nudWidth.Value = (decimal)SelectedPen.Width;
            };
            // This handler runs before the dialog closes with the button's DialogResult, so the
            // pen has already changed when ShowDialog returns OK.
            btnOk.Click += (sender, e) =>
            {
                // With no colour selected the pen keeps its colour, but the width below is written
                // either way.
                if (cbxColor.SelectedItem != null)
                {
                    SelectedPen.Color = (Color)cbxColor.SelectedItem;
                }
                SelectedPen.Width = (float)nudWidth.Value;
            };
        }
    }
}
