using Dorlezo.Util.LitJson;

namespace Dorlezo.Management
{
    /// <summary>
    /// A manager with saved state of type TState, kept as encrypted JSON under Key, and settings of
    /// type TData.
    /// </summary>
    public abstract class Manager<TState, TData> : ManagerBase
        where TState : ManagerState, new()
        where TData : IManagerData
    {
        protected TState State { get; private set; }

        protected TData Data { get; private set; }

        internal override IManagerData ManagerData { get { return Data; } }

        /// <summary>
        /// With nothing saved the state is the fresh one from InitialSetup.
        /// </summary>
        internal override void Setup(IManagerData data)
        {
            Data = (TData)data;
            State = new TState();
            State.InitialSetup();

            string json = NordeVex.Encryption.Encryption.ReadEncrypted<string>(Key, null);
            if (!string.IsNullOrEmpty(json))
                JsonMapper.Populate(State, json);
        }

        internal override void Save()
        {
            NordeVex.Encryption.Encryption.WriteEncrypted(Key, JsonMapper.ToJson(State));
        }
    }
}
