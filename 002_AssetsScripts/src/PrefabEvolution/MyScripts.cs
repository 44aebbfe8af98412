/*
 * Connects player abilities to a hotbar UI. AbilityDefinition assets hold cost, scaling, timing,
 * sound and store settings set in the inspector, and they build runtime ability objects.
 * AbilityManagerData exposes a list of these assets. When the manager raises its abilities-loaded
 * event, AbilityList loads each hotbar ability into the AbilitySlot at the same index. It sends
 * button clicks to the manager and blocks other slots while an ability is active. Each AbilitySlot
 * listens to its ability's state and progress events to recolour itself, show or hide itself and
 * run a once-per-second timer coroutine.
 */
using Dorlezo.Management;
using Dorlezo.Util.LitJson;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

namespace PrefabEvolution
{
    /// <summary>
    /// Exposes the wrapped object's own active flag as a property. Reading uses activeSelf, so a
    /// child of an inactive parent still reads true.
    /// </summary>
    public class GameObjectWrapper
    {
        public GameObject target;
        public GameObjectWrapper(GameObject target)
        {
            this.target = target;
        }

        public bool m_IsActive
        {
            get { return target.activeSelf; }
            set { target.SetActive(value); }
        }
    }
    internal static class PEHideFlagsUtility
    {
        /// <summary>
        /// Sets or clears only the given flag bits, depending on value, and leaves every other bit
        /// of hideFlags as it was.
        /// </summary>
        internal static void HideFlagsSet(this UnityEngine.Object obj, HideFlags flags, bool value)
        {
            if (value)
            {
                AddHideFlags(obj, flags);
            }
            else
            {
                RemoveHideFlags(obj, flags);
            }
        }

        internal static void AddHideFlags(this UnityEngine.Object obj, HideFlags flags)
        {
            obj.hideFlags |= flags;
        }

        internal static void RemoveHideFlags(this UnityEngine.Object obj, HideFlags flags)
        {
            // Masks out just the bits in flags. For example, hideFlags 3 with flags 1 leaves 2.
            obj.hideFlags &= ~flags;
        }
    }
    public static class Utils
    {
        public static T Create<T>() where T : class, new()
        {
            return null;
        }

        public static bool IsBuildingPlayer
        {
            get { return false; }
        }
    }
}
namespace Assets.Scripts.Abilities
{
    public class AbilityController : MonoBehaviour
    {
        public void setup(bool cooldown, float time) { }
    }

    /// <summary>
    /// Describes one ability as an asset. The serialized fields are exposed read-only through the
    /// interface properties, and each subclass decides which runtime PlayerAbility type
    /// createInstance builds from saved data.
    /// </summary>
    public abstract class AbilityDefinition : Utilities.SerializableObject, Dorlezo.PlayerAbilities.IAbilityDefinition, Assets.Scripts.Store.IStoreDefinition
    {
        [SerializeField, Header("Cost")]
        private Utilities.Properties.UnityBigInteger initialCost;
        [SerializeField]
        private float costBase;
        [SerializeField]
        private int buffCost;
        [SerializeField]
        private int resetCost;

        [SerializeField, Header("Balance")]
        private float scalingValue;
        [SerializeField]
        private float scalingOffset;
        [SerializeField]
        private float scalingStart;
        [SerializeField]
        private bool persistThroughPrestige;

        [SerializeField, Header("Timing")]
        private float m_cooldown;
        [SerializeField]
        private float m_duration;
        [SerializeField]
        private float startDelay;

        [SerializeField, Header("Sound")]
        private AudioClip m_AudioClip;
        [SerializeField]
        private AudioClip m_LoopAudioClip;

        [SerializeField, Header("Store")]
        private string description;
        [SerializeField]
        protected Sprite storeIcon;
        [SerializeField]
        protected Sprite displayIcon;
        [SerializeField]
        private bool displayInHotbar;

        /// <summary>
        /// Abilities whose hotbar slots AbilityList disables while this ability is active.
        /// </summary>
        [SerializeField, Header("Meta")]
        private AbilityDefinition[] blockWhileActive;

        public abstract Dorlezo.PlayerAbilities.PlayerAbility createInstance(Dorlezo.PlayerAbilities.AbilityData data);

        public bool PersistThroughPrestige { get { return persistThroughPrestige; } }
        public Sprite StoreIcon { get { return storeIcon; } }
        public Sprite DisplayIcon { get { return displayIcon; } }
        /// <summary>
        /// Subclasses can override this to start from other saved data. The base returns the shared
        /// default.
        /// </summary>
        public virtual Dorlezo.PlayerAbilities.AbilityData DefaultData
        {
            get
            {
                return Dorlezo.PlayerAbilities.AbilityData.Default;
            }
        }
        /// <summary>
        /// Array covariance lets the AbilityDefinition array be returned as the interface array
        /// without building a new one.
        /// </summary>
        public Dorlezo.PlayerAbilities.IAbilityDefinition[] BlockWhileActive { get { return blockWhileActive; } }
        public float Cooldown { get { return m_cooldown; } }
        public float Duration { get { return m_duration; } }
        public float StartDelay { get { return startDelay; } }
        public float ScalingOffset { get { return scalingOffset; } }
        public float ScalingValue { get { return scalingValue; } }
        public float ScalingStart { get { return scalingStart; } }
        /// <summary>
        /// Converts the serialized wrapper to the game's big integer on every read.
        /// </summary>
        public Dorlezo.GameMath.BigInteger InitialCost { get { return initialCost.Value; } }
        public float CostBase { get { return costBase; } }
        public string Description { get { return description; } }
        public AudioClip AudioClip { get { return m_AudioClip; } }
        public AudioClip LoopAudioClip { get { return m_LoopAudioClip; } }
        public int BuffCost { get { return buffCost; } } 
        public bool DisplayInHotbar { get { return displayInHotbar; } } 
        public int ResetCost { get { return resetCost; } }
    }
    public class AbilityList : MonoBehaviour
    {
        [SerializeField]
        private AbilitySlot[] slots;
        [SerializeField]
        private UnityEngine.Events.UnityEvent onReset;

        /// <summary>
        /// Filled only in onAbilitiesLoaded and keyed only by hotbar abilities. Any definition
        /// looked up here must therefore have DisplayInHotbar set, or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<Dorlezo.PlayerAbilities.IAbilityDefinition, AbilitySlot> m_slots;
        private Dorlezo.PlayerAbilities.AbilityManager m_ability_manager;
        /// <summary>
        /// Subscribes in Awake so this list receives the static manager events even while disabled.
        /// OnDestroy removes the handlers so the static events stop calling a destroyed list.
        /// </summary>
        void Awake()
        {
            Dorlezo.PlayerAbilities.AbilityManager.m_abilities_loaded.Event += onAbilitiesLoaded;
            Dorlezo.PlayerAbilities.AbilityManager.m_level_changed.Event += onAbilityLevel;
        }

        void OnDestroy()
        {
            Dorlezo.PlayerAbilities.AbilityManager.m_abilities_loaded.Event -= onAbilitiesLoaded;
            Dorlezo.PlayerAbilities.AbilityManager.m_level_changed.Event -= onAbilityLevel;
            // If abilities never loaded, there are no per-ability subscriptions to undo.
            if (m_slots == null) return;
            // Detaches CheckBlocking from every shown ability, including any that were still
            // active, and so still subscribed, when this list was destroyed.
            foreach (Dorlezo.PlayerAbilities.IAbilityDefinition a in m_slots.Keys)
                m_ability_manager.GetAbility(a).OnStateChangeT.Event -= CheckBlocking;
        }

        private void onAbilitiesLoaded(Dorlezo.PlayerAbilities.PlayerAbility[] abilities)
        {
            m_ability_manager = ManagerPack.GetManager<Dorlezo.PlayerAbilities.AbilityManager>();
            m_slots = new Dictionary<Dorlezo.PlayerAbilities.IAbilityDefinition, AbilitySlot>();
            for (int i = 0; i < abilities.Length; i++)
            {
                Dorlezo.PlayerAbilities.PlayerAbility instance = abilities[i];
                AbilityDefinition def = (AbilityDefinition)instance.Definition;
                if (!def.DisplayInHotbar) continue;
                // Slots are matched by the ability's position in the array, not by a count of
                // shown abilities. Ability 3 goes to slot 3 even when ability 2 was skipped, so
                // slots must be at least as long as the index of the last shown ability.
                AbilitySlot slot = slots[i];
                slot.Load(instance, def);
                // def is declared inside the loop, so each listener captures its own definition
                // rather than the last one.
                slot.Button.onClick.AddListener(() =>
               {
                   abilityClicked(def);
               });
                m_slots[def] = slot;
            }
        }

        /// <summary>
        /// Shows a hotbar ability's slot when its level changes. UpdateDisplay hides slots of
        /// locked abilities, so a first unlock needs this to make the slot visible.
        /// </summary>
        private void onAbilityLevel(Dorlezo.PlayerAbilities.IAbilityDefinition ability)
        {
            AbilityDefinition definition = (AbilityDefinition)ability;
            if (!definition.DisplayInHotbar) return;

            AbilitySlot slot = m_slots[ability];
            if (!slot.gameObject.activeInHierarchy)
                slot.gameObject.SetActive(true);
        }

        void abilityClicked(Dorlezo.PlayerAbilities.IAbilityDefinition definition)
        {
            Dorlezo.PlayerAbilities.PlayerAbility ability = m_ability_manager.GetAbility(definition);
            // A click on a ready-to-reset ability costs premium currency. If the bank cannot cover
            // ResetCost, the shop popup opens and the ability is not used. Otherwise onReset fires
            // and the same click goes on to useAbility.
            if (ability.IsReadyToReset)
            {
                if (!Dorlezo.Managers.Bank.Instance.canAffordPremium(definition.ResetCost))
                {
                    Assets.Scripts.UI.Store.PopupShop.Popup();
                    return;
                }
                onReset.Invoke();
            }


            m_ability_manager.useAbility(definition);
            // State is read after useAbility, so blocking applies only when this click actually
            // made the ability active.
            if (m_ability_manager.GetAbility(definition).IsActive)
            {
                DisableBlocked(definition);
            }
        }

        /// <summary>
        /// Every definition in BlockWhileActive needs a slot in m_slots. CheckBlocking is then
        /// attached to the ability's state event so the block can be lifted later.
        /// </summary>
        void DisableBlocked(Dorlezo.PlayerAbilities.IAbilityDefinition definition)
        {
            foreach (Dorlezo.PlayerAbilities.IAbilityDefinition a in definition.BlockWhileActive)
            {
                m_slots[a].SetBlock(true);
            }
            Dorlezo.PlayerAbilities.PlayerAbility ability = m_ability_manager.GetAbility(definition);
            ability.OnStateChangeT.Event += CheckBlocking;
        }

        /// <summary>
        /// Ignores state changes while the ability is still active. On the first inactive state it
        /// unblocks the same slots and detaches itself, so one activation blocks only until it
        /// ends.
        /// </summary>
        void CheckBlocking(Dorlezo.PlayerAbilities.PlayerAbility ability)
        {
            if (ability.IsActive) return;
            foreach (Dorlezo.PlayerAbilities.IAbilityDefinition a in ability.Definition.BlockWhileActive)
            {
                m_slots[a].SetBlock(false);
            }
            ability.OnStateChangeT.Event -= CheckBlocking;
        }
    }
    public class AbilityManagerData : Assets.Scripts.Management.ManagerData, Dorlezo.PlayerAbilities.IAbilityManagerData
    {
        [SerializeField]
        private Reorderable_AbilityDef definitions;

        public Dorlezo.PlayerAbilities.IAbilityDefinition[] Definitions { get { return definitions.List.ToArray(); } }
    }

    [Serializable]
    public class Reorderable_AbilityDef : Utilities.ReorderableList<AbilityDefinition>
    {

    }
    /// <summary>
    /// One hotbar button, bound to one ability by Load, that mirrors the ability's state in its
    /// icon, timer fill, text and reset marker.
    /// </summary>
    public class AbilitySlot : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Image icon;
        [SerializeField]
        private UnityEngine.UI.Button button;
        [SerializeField]
        private UnityEngine.UI.Image timer;
        [SerializeField]
        private UnityEngine.UI.Text timerText;
        [SerializeField, Header("Timing")]
        private Color activeColor;
        [SerializeField]
        private Color cooldownColor;
        [SerializeField]
        private Color inactiveColor;
        [SerializeField]
        private float fadeSpeed;
        [SerializeField]
        private float transitionSpeed;
        [SerializeField]
        private AnimationCurve activeColorCurve;
        [SerializeField]
        private Color normalColor;
        [SerializeField]
        private GameObject resetDisplay;
        [SerializeField]
        private UnityEngine.UI.Text resetCost;


        private Dorlezo.PlayerAbilities.PlayerAbility m_ability;
        private AbilityDefinition def;
        [SerializeField]
        private AudioSource m_AudioSource;
        [SerializeField]
        private AudioSource m_LoopAudioSource;
        /// <summary>
        /// True while the Timer coroutine runs, so TryTimer never starts a second one. OnDisable
        /// clears it because deactivating the GameObject stops its coroutines.
        /// </summary>
        private bool counting;

        /// <summary>
        /// Set through SetBlock by AbilityList while an ability that blocks this one is active.
        /// </summary>
        private bool blocked;

        public UnityEngine.UI.Button Button { get { return button; } }
        public void SetBlock(bool block)
        {
            blocked = block;
            UpdateDisplay();
        }

        /// <summary>
        /// Must run before the slot updates, because UpdateDisplay and UpdateProgress dereference
        /// m_ability. The sound listeners go on the same button AbilityList listens to, so one
        /// click both plays the clips and uses the ability.
        /// </summary>
        public void Load(Dorlezo.PlayerAbilities.PlayerAbility instance, AbilityDefinition definition)
        {
            m_ability = instance;
            def = definition;
            instance.OnStateChange.Event += UpdateDisplay;
            instance.OnProgressChange.Event += UpdateProgress;
            UpdateDisplay();
            UpdateProgress();
            if (definition.AudioClip != null)
            {
                m_AudioSource.clip = definition.AudioClip;
                Button.onClick.AddListener(() => { m_AudioSource.Play(); });
            }
            if (definition.LoopAudioClip != null)
            {
                m_LoopAudioSource.clip = definition.LoopAudioClip;
                Button.onClick.AddListener(() => { m_LoopAudioSource.Play(); });
            }
            icon.sprite = def.DisplayIcon;
            timer.sprite = def.DisplayIcon;
            resetCost.text = def.ResetCost.ToString();
            resetDisplay.SetActive(false);
        }

        /// <summary>
        /// Restarts the timer when the slot is shown again during an active or cooldown phase,
        /// since the earlier coroutine ended when the object was deactivated.
        /// </summary>
        void OnEnable()
        {
            TryTimer();
        }

        void OnDestroy()
        {
            if (m_ability == null) return;
            m_ability.OnStateChange.Event -= UpdateDisplay;
            m_ability.OnProgressChange.Event -= UpdateProgress;
        }

        /// <summary>
        /// StartCoroutine cannot run on an inactive object, hence the isActiveAndEnabled check. The
        /// counting check keeps at most one Timer running.
        /// </summary>
        void TryTimer()
        {
            if (!isActiveAndEnabled) return;
            if (counting) return;
            if (m_ability == null) return;
            if (m_ability.IsOnCooldown || m_ability.IsActive)
            {
                StartCoroutine(Timer());
            }
        }

        private void OnDisable()
        {
            counting = false;
        }

        /// <summary>
        /// Picks one display state in priority order: disabled or blocked while unlocked, then
        /// active, cooldown, locked and finally idle.
        /// </summary>
        void UpdateDisplay()
        {
            resetDisplay.SetActive(false);
            // A disabled or blocked slot shows a full timer with no text and a non-interactable
            // button. It returns before the interactable rule at the end, so that rule cannot
            // re-enable the button.
            if (m_ability.Data.Disabled || (blocked && m_ability.IsUnlocked))
            {
                timerText.gameObject.SetActive(true);
                timer.gameObject.SetActive(true);
                gameObject.SetActive(true);
                timerText.color = activeColor;
                timer.fillAmount = 1;
                timerText.text = string.Empty;
                Button.interactable = false;
                return;
            }
            if (m_ability.IsActive)
            {
                timerText.color = activeColor;
                timer.fillAmount = 0;
                timerText.gameObject.SetActive(true);
                timer.gameObject.SetActive(true);
                gameObject.SetActive(true);

                TryTimer();
            }
            else if (m_ability.IsOnCooldown)
            {
                timerText.color = cooldownColor;
                icon.color = normalColor;
                timerText.gameObject.SetActive(true);
                timer.gameObject.SetActive(true);
                gameObject.SetActive(true);
                m_LoopAudioSource.Stop();
                m_AudioSource.Stop();
                TryTimer();
                if (m_ability.IsReadyToReset)
                {
                    resetDisplay.SetActive(true);
                }
            }
            else if (!m_ability.IsUnlocked)
            {
                // Hides the whole slot for a locked ability. AbilityList's onAbilityLevel shows it
                // again.
                gameObject.SetActive(false);
            }
            else
            {
                timerText.gameObject.SetActive(false);
                timer.gameObject.SetActive(false);
                m_LoopAudioSource.Stop();
                m_AudioSource.Stop();
                icon.color = normalColor;
            }
            // The button is clickable when the ability is ready, unlocked and off cooldown, or
            // when a paid reset is possible during cooldown.
            Button.interactable = ((m_ability.IsReady && m_ability.IsUnlocked && !m_ability.IsOnCooldown) || m_ability.IsReadyToReset);
            
        }

        void Update()
        {
        }

        /// <summary>
        /// Refreshes progress once per second while the ability is active or cooling down,
        /// alongside updates from OnProgressChange. Between those, the text and fill can trail real
        /// time by up to a second.
        /// </summary>
        System.Collections.IEnumerator Timer()
        {
            counting = true;
            while (m_ability.IsActive || m_ability.IsOnCooldown)
            {
                UpdateProgress();
                yield return new WaitForSeconds(1);
            }
            counting = false;
        }

        void UpdateProgress()
        {
            if ((m_ability.IsReady && !m_ability.IsOnCooldown) || !m_ability.IsUnlocked)
            {
                timerText.gameObject.SetActive(false);
                timer.gameObject.SetActive(false);
                return;
            }
            timerText.text = m_ability.TimerText;
            // The fill counts up while active and down while cooling. With PercentRemaining at
            // 0.25, an active ability shows 0.75 and a cooling one shows 0.25.
            timer.fillAmount = m_ability.IsActive ? 1 - m_ability.PercentRemaining : m_ability.PercentRemaining;
        }


    }
}
namespace Assets.Scripts.Abilities.Definitions
{
    /// <summary>
    /// Adds an asset-menu entry for creating this definition. Its only behaviour is building a
    /// CloneAbility from this definition and the saved data.
    /// </summary>
    [UnityEngine.CreateAssetMenu(menuName = "Data/Abilities/Clone Ability")]
    public class CloneAbilityDefinition : AbilityDefinition
    {
        public override Dorlezo.PlayerAbilities.PlayerAbility createInstance(Dorlezo.PlayerAbilities.AbilityData data)
        {
            return new Dorlezo.PlayerAbilities.Abilities.Activated.CloneAbility(this, data);
        }
    }
}

namespace Assets.Scripts.Abilities.Definitions
{
    /// <summary>
    /// Tuning values for clone attacks, set in the inspector and exposed read-only through the
    /// clone manager interface.
    /// </summary>
    public class CloneManagerData : Management.ManagerData, Dorlezo.Player.ICloneManagerData
    {
        [SerializeField]
        private int attacksPerSet;
        [SerializeField]
        private float startClonePeriod;
        [SerializeField]
        private float attackSetPeriod;
        [SerializeField]
        private float firstAttackDelay;


        public int AttacksPerSet { get { return attacksPerSet; } }
        public float StartClonePeriod { get { return startClonePeriod; } }
        public float AttackSetPeriod { get { return attackSetPeriod; } }
        public float FirstAttackDelay { get { return firstAttackDelay; } }
    }
}
