/*
 * Stores string properties in a dictionary, addressed either by raw name or by the name of a
 * PropName value.
 */
using System.Collections.Generic;
using Founder.Brabetra.Impo.Contract;

namespace Founder.Brabetra.Impo
{
    public class PropBag : IPropBag
    {
        public Dictionary<string, string> FProp = new Dictionary<string, string>();

        #region IPropBag接口

        public string this[string name]
        {
            // Reading a missing key throws KeyNotFoundException; check IsContain first.
            get { return FProp[name]; }
            set { FProp[name] = value; }
        }

        public string this[PropName name]
        {
            get { return FProp[name.ToString()]; }
            // Keys are the enum member names, so this[PropName.PART] and this["PART"] are the same
            // entry.
            set { FProp[name.ToString()] = value.ToString(); }
        }

        public bool IsContain(PropName name)
        {
            return FProp.ContainsKey(name.ToString());
        }

        #endregion
    }
}
