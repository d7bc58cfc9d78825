/*
 * Builds a fixed-size white panel that holds a filter text box, a scrolling list panel and two
 * buttons, and turns user input into three events instead of acting on it itself. Typing raises
 * TxtkeywordTextChangedEvent with the text box as sender. Enter or the right-hand button raises
 * AsLabelEvent with the trimmed text, and the left-hand button raises ClearLabelEvent. The owner
 * fills the list through AddLable or GetPanel and moves the highlight with SetLabelBackColor,
 * whose index is a position in the list panel's Controls collection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CCWin.SkinControl;

namespace melnerex.UC
{
    /// <summary>
    /// 标签选择面板：上方是筛选框，中间是可滚动的标签列表，下方是“清除”和“作为标签”按钮
    /// </summary>
    public class LabelPanel : UserControl
    {
        private SkinWaterTextBox txtkeyword = new SkinWaterTextBox();
        private Panel panelLabel = new Panel();
        private Button btnClear = new Button();
        private Button btnAsLabel = new Button();

        /// <summary>
        /// 筛选框文字改变，sender 为筛选框
        /// </summary>
        public event EventHandler TxtkeywordTextChangedEvent;
        /// <summary>
        /// 点击“清除”，清掉已选标签
        /// </summary>
        public event EventHandler ClearLabelEvent;
        /// <summary>
        /// 把筛选框里输入的文字作为标签（回车或点击“作为标签”）
        /// </summary>
        public event Action<string> AsLabelEvent;

        public LabelPanel()
        {
            // Children are placed at absolute pixels inside this size. The 1 px border leaves a
            // client width of 218, and two 5 px margins leave the 208 used below; the buttons span
            // 5..105 and 113..213. Resizing therefore means moving the children by hand.
            Size = new Size(220, 266);
            BackColor = Color.White;
            BorderStyle = BorderStyle.FixedSingle;

            txtkeyword.Location = new Point(5, 5);
            txtkeyword.Width = 208;
            txtkeyword.WaterText = "筛选标签，回车作为标签";
            // The text box itself is passed as sender, not this control, so a handler can read the
            // filter text by casting sender.
            txtkeyword.TextChanged += (s, e) => TxtkeywordTextChangedEvent?.Invoke(txtkeyword, e);
            txtkeyword.KeyDown += Txtkeyword_KeyDown;

            panelLabel.Location = new Point(5, 32);
            panelLabel.Size = new Size(208, 200);
            // The list runs from y 32 to 232, just above the buttons at 236, and gets a scroll bar
            // once its labels overflow those 200 px.
            panelLabel.AutoScroll = true;
            panelLabel.BackColor = Color.White;

            btnClear.Text = "清除";
            btnClear.Location = new Point(5, 236);
            btnClear.Size = new Size(100, 24);
            btnClear.Click += (s, e) => ClearLabelEvent?.Invoke(this, EventArgs.Empty);

            btnAsLabel.Text = "作为标签";
            btnAsLabel.Location = new Point(113, 236);
            btnAsLabel.Size = new Size(100, 24);
            btnAsLabel.Click += (s, e) => RaiseAsLabel();

            Controls.Add(txtkeyword);
            Controls.Add(panelLabel);
            Controls.Add(btnClear);
            Controls.Add(btnAsLabel);
        }

        private void Txtkeyword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Stops Enter from reaching the text box as a key press. The text is not cleared
                // here; the owner calls ClearTxtkeyword when it wants that.
                e.SuppressKeyPress = true;
                RaiseAsLabel();
            }
        }

        private void RaiseAsLabel()
        {
            // Enter and the button both end here. Because of Trim, an entry made only of spaces
            // arrives as an empty string, and the handler must reject it if needed.
            AsLabelEvent?.Invoke(txtkeyword.Text.Trim());
        }

        /// <summary>
        /// 放标签的面板
        /// </summary>
        public Panel GetPanel()
        {
            // Returns the live panel, so changes to its Controls change what GetLabelCount and
            // SetLabelBackColor see.
            return panelLabel;
        }

        /// <summary>
        /// 清空筛选框
        /// </summary>
        public void ClearTxtkeyword()
        {
            txtkeyword.Text = string.Empty;
        }

        /// <summary>
        /// 添加一个标签到列表
        /// </summary>
        public void AddLable(Label label)
        {
            panelLabel.Controls.Add(label);
        }

        /// <summary>
        /// 列表中标签的个数
        /// </summary>
        public int GetLabelCount()
        {
            // Counts every child of the list panel, not only labels.
            return panelLabel.Controls.Count;
        }

        /// <summary>
        /// 高亮第 index 个标签（与鼠标经过时同色），其余恢复面板底色，并滚动到可见
        /// </summary>
        public void SetLabelBackColor(int index)
        {
            for (int i = 0; i < panelLabel.Controls.Count; i++)
            {
                // Every child that is not selected gets the panel's white, which overwrites any
                // back colour the owner gave a label.
                panelLabel.Controls[i].BackColor = i == index ? Color.LightGreen : panelLabel.BackColor;
            }
            // The Controls indexer throws for an index below 0 or at or above Count, so callers
            // must check GetLabelCount first. For example, with 3 labels, index 3 throws after the
            // loop has already reset all three.
            panelLabel.ScrollControlIntoView(panelLabel.Controls[index]);
        }
    }
}
