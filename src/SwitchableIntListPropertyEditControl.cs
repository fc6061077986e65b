/*
 * Shows an integer array as an underlined label that can be dragged sideways to shift every
 * element, or clicked to type a new list into a text box. A drag keeps the values parsed at
 * mouse-down and recomputes every element from them on each move, so while the button is held
 * CreateProperty reads those values rather than parsing text. UpdateControls writes one string to
 * both label and text box, then AdjustControls fits their widths to the client panel. Return or
 * leaving the box commits the typed text, and Escape restores the label's text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace sellarel.nive2.effects
{
    /// <summary>
    /// スイッチャブル整数配列プロパティのエディットコントロール
    /// </summary>
    public class SwitchableIntListPropertyEditControl : SwitchablePropertyEditControlBase
    {
        public static readonly string DefaultSeparator = ",";
        /// <summary>
        /// Each separator is one comma, semicolon or whitespace character with any whitespace
        /// around it, so "1, 2;3 4" splits into four parts, while "1,,2" yields an empty middle
        /// part that ParseIntArray turns into 0.
        /// </summary>
        private static readonly Regex RegexSeparator = new Regex(@"\s*[,;\s]\s*");
        private const int TextBoxAppendWidth = 20;
        private System.Windows.Forms.TextBox textValue;
        private System.Windows.Forms.Label labelValue;
        private bool _mousePushing;
        private bool _mouseMoved;
        /// <summary>
        /// The drag offset is always measured from this mouse-down X, so values are recomputed from
        /// the snapshot instead of accumulating per move.
        /// </summary>
        private int _baseX;
        /// <summary>
        /// Used only to ignore move events that report no horizontal change.
        /// </summary>
        private int _prevX;
        private int[] _baseValues;
        /// <summary>
        /// Latest drag result, read by CreateProperty while the button is still down.
        /// </summary>
        private int[] _curValues;
        private int _increment = 1;

        public SwitchableIntListPropertyEditControl(string name, int increment, bool switchable, bool alwaysEditable)
            : base(name, switchable, alwaysEditable)
        {
            this.Increment = increment;
            this.InitializeComponent();
        }

        public int Increment
        {
            get { return this._increment; }
            set { this._increment = value; }
        }

        /// <summary>
        /// Edit mode has no flag of its own; the text box's visibility is the state.
        /// </summary>
        private bool IsEditing
        {
            get { return this.textValue.Visible; }
        }
        private void BeginEdit()
        {
            if (!this.IsEditing)
            {
                this.labelValue.Visible = false;
                this.textValue.Visible = true;

                this.textValue.SelectAll();
                this.textValue.Focus();
            }
        }

        private void EndEdit()
        {
            if (this.IsEditing)
            {
                // Unchanged text raises no notification, though text differing only in spacing
                // still counts as a change.
                if (this.textValue.Text != this.labelValue.Text)
                {
                    this.NotifyPropertyChanged();
                }
                this.textValue.Visible = false;
                this.labelValue.Visible = true;
                this.labelValue.Focus();
            }
        }
        private void CancelEdit()
        {
            if (this.IsEditing)
            {
                // Discarded input must be cleared, because CreateProperty reads the text box
                // before the label.
                this.textValue.Text = this.labelValue.Text;
                this.textValue.Visible = false;
                this.labelValue.Visible = true;

                this.labelValue.Focus();
            }
        }

        private void AdjustControls()
        {
            if (this.labelValue != null && this.textValue != null)
            {
                Size cs = this.ClientPanelSize;
                Rectangle rt = this.textValue.Bounds;

                // Example: panel width 78, label preferred width 30, text box left 3 gives label
                // 30 and box min(50, 75) = 50. With preferred width 100 the label is capped at 78
                // and the box at 75.
                int lw = Math.Min(this.labelValue.PreferredWidth, cs.Width);
                int tw = Math.Min(lw + TextBoxAppendWidth, Math.Max(8, cs.Width - rt.Left));

                if (this.labelValue.Width != lw || rt.Width != tw)
                {
                    // Both widths are changed inside one suspended layout so the panel lays out
                    // once.
                    this.panelClient.SuspendLayout();
                    try
                    {
                        this.labelValue.Width = lw;
                        this.textValue.Width = tw;
                    }
                    finally
                    {
                        this.panelClient.ResumeLayout(true);
                    }
                }
            }
        }

        private int[] ParseIntArray(string text)
        {
            // Null becomes an empty string, which splits into one empty part and so parses to [0].
            string[] texts = RegexSeparator.Split(text ?? string.Empty);

            int[] ia = new int[texts.Length];
            for (int i = 0; i < ia.Length; ++i)
            {
                // Any part that is not a valid int, including one out of range, becomes 0, so
                // "5,x,7" gives [5,0,7] and the array length always matches the part count.
                if (!int.TryParse(texts[i], out ia[i]))
                {
                    ia[i] = 0;
                }
            }
            return ia;
        }

        protected override SwitchablePropertyBase CreateProperty()
        {
            SwitchableIntArrayProperty prop = null;
            
            var src = this.DefaultProperty as SwitchableIntArrayProperty;
            if (src != null)
            {
                int[] ia;
                if (this._mousePushing)
                {
                    ia = this._curValues;
                }
                else
                {
                    // An empty text box falls back to the label's text.
                    var text = string.IsNullOrEmpty(this.textValue.Text) ? this.labelValue.Text.Trim() : this.textValue.Text.Trim();
                    ia = this.ParseIntArray(text);
                }
                // Name and min/max bounds are taken from the default property; only the values and
                // validity come from this control.
                prop = new SwitchableIntArrayProperty(src.PropertyName, ia, this.PropertyValid, src.MinValue, src.MaxValue);
            }
            
            return prop;
        }

        protected override void UpdateControls(SwitchablePropertyBase property)
        {
            var prop = property as SwitchableIntArrayProperty;
            if (prop != null)
            {
                // Label and box get the same string, so a later EndEdit without typing notifies
                // nothing.
                string text = prop.ToString();
                this.labelValue.Text = text;
                this.textValue.Text = text;

                this.AdjustControls();
            }
        }

        protected override void OnClientPanelSizeChanged(System.EventArgs e)
        {
            this.AdjustControls();
            base.OnClientPanelSizeChanged(e);
        }

        public override System.Type UseProperetyType()
        {
            return typeof(SwitchableIntArrayProperty);
        }

        #region Windows Forms デザイナで生成されたコード
        /// <summary>
        ///  デザイナ サポートに必要なメソッドです。
        ///  このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.labelValue = new System.Windows.Forms.Label();
            this.textValue = new System.Windows.Forms.TextBox();
            this.panelClient.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelClient
            // 
            this.panelClient.Controls.Add(this.textValue);
            this.panelClient.Controls.Add(this.labelValue);
            this.panelClient.Location = new System.Drawing.Point(129, 0);
            this.panelClient.Size = new System.Drawing.Size(78, 18);
            // 
            // labelValue
            // 
            this.labelValue.AutoEllipsis = true;
            this.labelValue.Cursor = System.Windows.Forms.Cursors.SizeWE;
            this.labelValue.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelValue.Location = new System.Drawing.Point(1, 3);
            this.labelValue.Name = "labelValue";
            this.labelValue.Size = new System.Drawing.Size(11, 12);
            this.labelValue.TabIndex = 0;
            this.labelValue.Text = "0";
            this.labelValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelValue.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelValue_MouseMove);
            this.labelValue.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelValue_MouseDown);
            this.labelValue.MouseUp += new System.Windows.Forms.MouseEventHandler(this.labelValue_MouseUp);
            // 
            // textValue
            // 
            this.textValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textValue.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textValue.Location = new System.Drawing.Point(3, 3);
            this.textValue.Name = "textValue";
            this.textValue.Size = new System.Drawing.Size(40, 12);
            this.textValue.TabIndex = 1;
            this.textValue.Visible = false;
            this.textValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textValue_KeyDown);
            this.textValue.Leave += new System.EventHandler(this.textValue_Leave);
            this.textValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textValue_KeyPress);
            // 
            // SwitchableIntListPropertyEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Name = "SwitchableIntListPropertyEditControl";
            this.panelClient.ResumeLayout(false);
            this.panelClient.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private void labelValue_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Drags start only with the left button, outside edit mode, and not while controls are
            // being updated.
            if (e.Button == System.Windows.Forms.MouseButtons.Left && !this.IsEditing && !this.ControlUpdating)
            {
                this._baseValues = this.ParseIntArray(this.labelValue.Text);

                this._mousePushing = true;
                this._mouseMoved = false;
                this._baseX = e.X;
                this._prevX = this._baseX;
            }
        }

        private void labelValue_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this._mousePushing && e.X != this._prevX)
            {
                this._prevX = e.X;
                this._mouseMoved = true;

                // Example: base [1,2], increment 5, pointer 3 px right of the start gives [16,17];
                // moving left of the start gives negative offsets.
                this._curValues = System.Array.ConvertAll(this._baseValues, (v) => (v + (e.X - this._baseX) * this._increment));

                this.NotifyPropertyChanged();
            }
        }

        private void labelValue_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (this._mousePushing)
                {
                    this._mousePushing = false;
                    // A press and release with no movement, ending inside the label, counts as a
                    // click and opens the text box.
                    if (!this._mouseMoved && e.X >= 0 && e.X < this.labelValue.Width && e.Y >= 0 && e.Y < this.labelValue.Height)
                    {
                        this.BeginEdit();
                    }
                }
            }
        }

        private void textValue_Leave(object sender, System.EventArgs e)
        {
            if (this.IsEditing)
            {
                this.EndEdit();
            }
        }

        private void textValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.IsEditing)
            {
                switch (e.KeyCode)
                {
                    case System.Windows.Forms.Keys.Return:
                        this.EndEdit();
                        break;
                    case System.Windows.Forms.Keys.Escape:
                        this.CancelEdit();
                        break;
                }
            }
        }

        private void textValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keystrokes are swallowed while the box is hidden so its text cannot change outside
            // edit mode.
            if (!this.IsEditing)
            {
                e.Handled = true;
            }
        }
    }
}
