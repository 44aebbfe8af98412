/*
 * Always passes with an empty reason; nothing here raises its change event, and its object value
 * is not read.
 */
using System;
using JetBrains.Annotations;
using Dorlezo.Util;

namespace Assets.Scripts.Restrictions.Types {
    [Serializable]
    public class Unrestricted : Restriction<object> {
        public override event Action OnChange;

        public override bool   Check()  { return true; }
        public override string Reason => string.Empty;
    }
}
