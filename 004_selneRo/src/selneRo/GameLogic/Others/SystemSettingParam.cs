using System;

namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// A setting stored as text. The default value (no text) means the setting was never saved.
    /// </summary>
    public struct SystemSettingParam
    {
        public string value;

        public SystemSettingParam(string value)
        {
            this.value = value;
        }

        public bool ToBool(ref bool result)
        {
            return bool.TryParse(value, out result);
        }

        public bool ToDateTime(ref DateTime result)
        {
            return DateTime.TryParse(value, out result);
        }

        public override string ToString()
        {
            return value ?? string.Empty;
        }
    }
}
