namespace Dorlezo.Management
{
    /// <summary>
    /// What the game drives on every manager: Setup gives it its data and loads its state from the
    /// save under Key, then Start, then PostLoad once every manager has started; Tick each frame,
    /// Prestige, and Save.
    /// </summary>
    public abstract class ManagerBase
    {
        private float m_since_update;

        internal abstract string Key { get; }

        internal abstract IManagerData ManagerData { get; }

        protected virtual void Start() { }

        internal virtual void Update() { }

        internal virtual void PostLoad() { }

        internal virtual void Prestige() { }

        internal abstract void Setup(IManagerData data);

        internal abstract void Save();

        internal void RunStart()
        {
            Start();
        }

        /// <summary>
        /// Calls Update when the data asks for updates and UpdateInterval seconds have gathered
        /// since the last one.
        /// </summary>
        internal void Tick(float deltaTime)
        {
            var data = ManagerData;
            if (data == null || !data.Update)
                return;

            m_since_update += deltaTime;
            if (m_since_update >= data.UpdateInterval)
            {
                m_since_update = 0;
                Update();
            }
        }
    }
}
