/*
 * Serializable set of attack animation names plus one idle animation name, read-only after
 * inspector setup. PlayerTapAnimation cycles through the attacks and loops the idle.
 */
using Spine.Unity;
using System;
using UnityEngine;

namespace Assets.Scripts.Characters
{
    [Serializable]
    public class PlayerAttackBatch
    {
        [SerializeField]
        [SpineAnimation]
        private string[] attackNames;

        [SpineAnimation]
        [SerializeField]
        private string idleName;

        public string IdleName
        {
            get { return idleName; }
        }

        public string[] AttackNames
        {
            get { return attackNames; }
        }
    }
}
