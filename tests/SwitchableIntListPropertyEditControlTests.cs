/*
 * Drives the integer-list editor through its child controls on a real form. Protected Control
 * handlers are called by reflection to fake clicks, drags, keys and focus loss, and
 * PropertyChanged firings are counted. Each test then checks the committed values, the label text
 * or the enabled state.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace sellarel.nive2.effects.Tests
{
    /// <summary>
    /// スイッチャブル整数配列プロパティのエディットコントロールのテスト
    /// </summary>
    public class SwitchableIntListPropertyEditControlTests : IDisposable
    {
        /// <summary>
        /// Disposing the form also disposes every control added to it.
        /// </summary>
        private readonly Form _form = new Form();
        private SwitchableIntListPropertyEditControl _control;
        private int _changes;

        public void Dispose()
        {
            this._form.Dispose();
        }

        /// <summary>
        /// Limits are 0–50. A second call in one test leaves the first control on the form and
        /// keeps counting into the same _changes.
        /// </summary>
        private void Show(int increment, bool alwaysEditable, params int[] values)
        {
            this._control = new SwitchableIntListPropertyEditControl("Values", increment, true, alwaysEditable);
            this._control.DefaultProperty = new SwitchableIntArrayProperty("Values", new int[0], true, 0, 50);
            this._control.Property = new SwitchableIntArrayProperty("Values", values, true, 0, 50);
            this._control.PropertyChanged += (s, e) => ++this._changes;
            this._form.Controls.Add(this._control);
            this._form.Show();
        }

        private T Find<T>(string name) where T : Control
        {
            // Searches nested children by Name; an absent name throws at the index.
            return (T)this._control.Controls.Find(name, true)[0];
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            // The overload is picked by the exact runtime type of e, so MouseEventArgs selects
            // OnMouseDown(MouseEventArgs) and EventArgs selects OnLeave(EventArgs).
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        private void Mouse(string method, int x)
        {
            Raise(this.Find<Label>("labelValue"), method, new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0));
        }

        private void Type(string text, Keys key)
        {
            // A press and release at the same x, with no move between, is expected to open the
            // text box.
            this.Mouse("OnMouseDown", 5);
            this.Mouse("OnMouseUp", 5);
            TextBox box = this.Find<TextBox>("textValue");
            Assert.True(box.Visible);
            box.Text = text;
            if (key == Keys.None)
            {
                Raise(box, "OnLeave", EventArgs.Empty);
            }
            else
            {
                Raise(box, "OnKeyDown", new KeyEventArgs(key));
            }
        }

        private int[] Values
        {
            get { return ((SwitchableIntArrayProperty)this._control.Property).Values; }
        }

        [Fact]
        public void ShowsClampedValues()
        {
            // The value 99 is clamped to 50 by the property's constructor.
            this.Show(1, false, 1, 5, 99);
            Assert.Equal("1,5,50", this.Find<Label>("labelValue").Text);
            Assert.Equal(typeof(SwitchableIntArrayProperty), this._control.UseProperetyType());
        }

        [Fact]
        public void ClickThenTypeCommitsOnEnter()
        {
            this.Show(1, false, 1, 5, 10);
            // Semicolons, spaces and commas all separate values, and one commit gives one change.
            this.Type("3; 4 7", Keys.Return);
            Assert.Equal(1, this._changes);
            Assert.Equal(new[] { 3, 4, 7 }, this.Values);
            Assert.Equal("3,4,7", this.Find<Label>("labelValue").Text);
            Assert.False(this.Find<TextBox>("textValue").Visible);
        }

        [Fact]
        public void EscapeCancels()
        {
            this.Show(1, false, 1, 5, 10);
            this.Type("3", Keys.Escape);
            Assert.Equal(0, this._changes);
            Assert.Equal("1,5,10", this.Find<Label>("labelValue").Text);
        }

        [Fact]
        public void DragMovesAllValues()
        {
            // Each value gains 6, which equals the 3-pixel move from x=10 to 13 times increment 2.
            // 49 + 6 = 55 is held at 50, and the two moves give the two expected changes.
            this.Show(2, false, 1, 5, 49);
            this.Mouse("OnMouseDown", 10);
            this.Mouse("OnMouseMove", 12);
            this.Mouse("OnMouseMove", 13);
            this.Mouse("OnMouseUp", 13);
            Assert.Equal(2, this._changes);
            Assert.Equal(new[] { 7, 11, 50 }, this.Values);
            Assert.False(this.Find<TextBox>("textValue").Visible);
        }

        [Fact]
        public void SwitchTurnsPropertyOff()
        {
            this.Show(1, false, 1);
            // Unchecking gives one change, turns the property off and disables the panel because
            // alwaysEditable is false.
            this.Find<CheckBox>("checkSwitch").Checked = false;
            Assert.Equal(1, this._changes);
            Assert.False(this._control.Property.Valid);
            Assert.False(this.Find<Panel>("panelClient").Enabled);

            this.Show(1, true, 1);
            this.Find<CheckBox>("checkSwitch").Checked = false;
            Assert.True(this.Find<Panel>("panelClient").Enabled);
        }

        [Fact]
        public void LabelFitsNarrowerPanel()
        {
            this.Show(1, false, 10, 20, 30, 40, 50, 10, 20, 30, 40, 50);
            // Narrowing the control shrinks the right-anchored panel, and the ten-value label must
            // then fit inside it.
            this._control.Width = 150;
            Assert.True(this.Find<Label>("labelValue").Width <= this.Find<Panel>("panelClient").ClientSize.Width);
        }

        [Fact]
        public void ParseRules()
        {
            this.Show(1, false, 8, 9);
            this.Type("1 , 2", Keys.Return);
            Assert.Equal(new[] { 1, 2 }, this.Values);
            // An empty entry becomes 0.
            this.Type("1,,2", Keys.Return);
            Assert.Equal(new[] { 1, 0, 2 }, this.Values);
            // An entry that does not parse also becomes 0.
            this.Type("x;5", Keys.Return);
            Assert.Equal(new[] { 0, 5 }, this.Values);
            // Empty text leaves the values unchanged.
            this.Type(string.Empty, Keys.Return);
            Assert.Equal(new[] { 0, 5 }, this.Values);
            // Losing focus commits the text just as Enter does.
            this.Type("6 7", Keys.None);
            Assert.Equal(new[] { 6, 7 }, this.Values);
        }
    }
}
