/*
 * Stores a property's name and whether it is switched on, both fixed at construction. Editors
 * change a property by building a new object.
 */
namespace sellarel.nive2.effects
{
    /// <summary>
    /// スイッチャブルプロパティの基底クラス
    /// </summary>
    public abstract class SwitchablePropertyBase
    {
        private readonly string _propertyName;
        private readonly bool _valid;

        protected SwitchablePropertyBase(string propertyName, bool valid)
        {
            this._propertyName = propertyName;
            this._valid = valid;
        }

        public string PropertyName
        {
            get { return this._propertyName; }
        }

        public bool Valid
        {
            get { return this._valid; }
        }
    }
}
