/*
 * Gives property editors a check box that turns the property on or off, and a panel that derived
 * classes fill with their own editor. Assigning Property shows it through UpdateControls while a
 * flag suppresses notifications. A user change ends in NotifyPropertyChanged, which builds a new
 * property with CreateProperty, shows it the same way and raises PropertyChanged. Resizes of the
 * panel are passed on to OnClientPanelSizeChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace sellarel.nive2.effects
{
    /// <summary>
    /// スイッチャブルプロパティのエディットコントロールの基底クラス
    /// </summary>
    public abstract class SwitchablePropertyEditControlBase : UserControl
    {
        private System.Windows.Forms.CheckBox checkSwitch;
        protected System.Windows.Forms.Panel panelClient;
        private readonly bool _alwaysEditable;
        /// <summary>
        /// True only while Property's setter runs, so control changes made while showing a property
        /// are not taken as user edits.
        /// </summary>
        private bool _controlUpdating;
        private SwitchablePropertyBase _defaultProperty;
        private SwitchablePropertyBase _property;

        public event EventHandler PropertyChanged;

        protected SwitchablePropertyEditControlBase(string name, bool switchable, bool alwaysEditable)
        {
            this._alwaysEditable = alwaysEditable;
            this.InitializeComponent();
            this.checkSwitch.Text = name;
            // A switch that is not switchable keeps its state against the user's clicks.
            this.checkSwitch.AutoCheck = switchable;
            // The check box still has its default unchecked state here, so the panel starts
            // disabled unless alwaysEditable is set.
            this.panelClient.Enabled = alwaysEditable || this.checkSwitch.Checked;
        }

        public SwitchablePropertyBase DefaultProperty
        {
            get { return this._defaultProperty; }
            set { this._defaultProperty = value; }
        }

        public SwitchablePropertyBase Property
        {
            get { return this._property; }
            set
            {
                this._property = value;
                this._controlUpdating = true;
                try
                {
                    // Changing Checked raises CheckedChanged, which updates the panel's Enabled
                    // state; its notification is skipped because the flag is set.
                    this.checkSwitch.Checked = value.Valid;
                    this.UpdateControls(value);
                }
                finally
                {
                    // The flag is cleared even if UpdateControls throws, so later user edits still
                    // notify.
                    this._controlUpdating = false;
                }
            }
        }

        protected bool ControlUpdating
        {
            get { return this._controlUpdating; }
        }

        protected bool PropertyValid
        {
            get { return this.checkSwitch.Checked; }
        }

        protected Size ClientPanelSize
        {
            get { return this.panelClient.ClientSize; }
        }

        protected void NotifyPropertyChanged()
        {
            // This check also stops the loop that would otherwise follow, since assigning Property
            // below changes controls again.
            if (!this._controlUpdating)
            {
                // The committed property is shown again, so the next edit starts from it.
                this.Property = this.CreateProperty();
                // Handlers run after Property already holds the new object.
                this.PropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected abstract SwitchablePropertyBase CreateProperty();

        protected abstract void UpdateControls(SwitchablePropertyBase property);

        protected virtual void OnClientPanelSizeChanged(EventArgs e)
        {
        }

        public abstract Type UseProperetyType();

        #region Windows Forms デザイナで生成されたコード
        /// <summary>
        ///  デザイナ サポートに必要なメソッドです。
        ///  このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.checkSwitch = new System.Windows.Forms.CheckBox();
            this.panelClient = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // checkSwitch
            // 
            this.checkSwitch.Location = new System.Drawing.Point(0, 0);
            this.checkSwitch.Name = "checkSwitch";
            this.checkSwitch.Size = new System.Drawing.Size(129, 18);
            this.checkSwitch.TabIndex = 0;
            this.checkSwitch.UseVisualStyleBackColor = true;
            this.checkSwitch.CheckedChanged += new System.EventHandler(this.checkSwitch_CheckedChanged);
            // 
            // panelClient
            // 
            this.panelClient.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panelClient.Location = new System.Drawing.Point(129, 0);
            this.panelClient.Name = "panelClient";
            this.panelClient.Size = new System.Drawing.Size(78, 18);
            this.panelClient.TabIndex = 1;
            this.panelClient.SizeChanged += new System.EventHandler(this.panelClient_SizeChanged);
            // 
            // SwitchablePropertyEditControlBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.panelClient);
            this.Controls.Add(this.checkSwitch);
            this.Name = "SwitchablePropertyEditControlBase";
            this.Size = new System.Drawing.Size(207, 18);
            this.ResumeLayout(false);
        }
        #endregion

        private void checkSwitch_CheckedChanged(object sender, EventArgs e)
        {
            this.panelClient.Enabled = this._alwaysEditable || this.checkSwitch.Checked;
            this.NotifyPropertyChanged();
        }

        private void panelClient_SizeChanged(object sender, EventArgs e)
        {
            this.OnClientPanelSizeChanged(e);
        }
    }
}
