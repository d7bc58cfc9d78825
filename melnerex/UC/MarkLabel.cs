/*
 * A Label that can paint an icon at its left edge and a yellow background behind every
 * case-insensitive match of a keyword in its text. Both setters only store the value and
 * invalidate, so all drawing happens in OnPaint. When neither an icon nor a keyword is set,
 * painting falls back to normal Label drawing. Otherwise the text is drawn with GDI+ DrawString
 * into a rectangle that starts after the icon: top-aligned when there is no icon, vertically
 * centred when there is one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace melnerex.UC
{
    /// <summary>
    /// 可在文字左侧画图标、并把关键字用底色标出的标签
    /// </summary>
    public class MarkLabel : Label
    {
        private Image _imageToDraw;
        private string _keyword = string.Empty;

        /// <summary>
        /// 画在文字左侧的图标，为空时不画
        /// </summary>
        public Image ImageToDraw
        {
            get { return _imageToDraw; }
            set { _imageToDraw = value; Invalidate(); }
        }

        /// <summary>
        /// 设置要标出的关键字（不区分大小写），空串表示不标
        /// </summary>
        public void ResetKeyWord(string keyword)
        {
            // Null becomes an empty string, so OnPaint can read _keyword.Length without a null
            // check.
            _keyword = keyword ?? string.Empty;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // 无图标、无关键字时按普通标签画
            if (_imageToDraw == null && _keyword.Length == 0)
            {
                base.OnPaint(e);
                return;
            }
            Graphics g = e.Graphics;
            int x = 0;
            if (_imageToDraw != null)
            {
                // 图标靠左、上下居中，文字接在图标右边
                g.DrawImage(_imageToDraw, 2, (Height - _imageToDraw.Height) / 2, _imageToDraw.Width, _imageToDraw.Height);
                // The icon starts at x 2 and the text starts 4 px past its width, leaving a 2 px
                // gap. For example, a 16 px icon covers x 2..17 and the text starts at 20.
                x = _imageToDraw.Width + 4;
            }
            // Measuring and drawing share this rectangle and StringFormat, so each yellow region
            // lands under the matching characters.
            RectangleF rect = new RectangleF(x, 0, Width - x, Height);
            using (StringFormat sf = new StringFormat())
            {
                sf.LineAlignment = _imageToDraw != null ? StringAlignment.Center : StringAlignment.Near;
                if (_keyword.Length > 0)
                {
                    // 逐个找出关键字所在的字符区域，先铺黄底再写字
                    int index = Text.IndexOf(_keyword, StringComparison.OrdinalIgnoreCase);
                    while (index >= 0)
                    {
                        // Each call replaces the previous range, so each match is measured on its
                        // own.
                        sf.SetMeasurableCharacterRanges(new[] { new CharacterRange(index, _keyword.Length) });
                        foreach (Region region in g.MeasureCharacterRanges(Text, Font, rect, sf))
                        {
                            g.FillRegion(Brushes.Yellow, region);
                            // Each Region returned by MeasureCharacterRanges is a GDI+ object and
                            // is disposed right after it is filled.
                            region.Dispose();
                        }
                        // The search resumes after the end of the previous match, so overlapping
                        // matches are not marked. For example, keyword "aa" in "aaa" marks only
                        // characters 0 and 1.
                        index = Text.IndexOf(_keyword, index + _keyword.Length, StringComparison.OrdinalIgnoreCase);
                    }
                }
                using (Brush brush = new SolidBrush(ForeColor))
                {
                    // The text is drawn after the fills so it sits on top of the yellow. TextAlign
                    // is not applied in this path; only the rectangle and LineAlignment place the
                    // text.
                    g.DrawString(Text, Font, brush, rect, sf);
                }
            }
        }
    }
}
