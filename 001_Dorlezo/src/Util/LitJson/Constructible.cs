namespace Dorlezo.Util.LitJson
{
    /// <summary>
    /// JsonMapper calls Construct on each object it has loaded, once its members are set, to rebuild
    /// what is not saved.
    /// </summary>
    public interface Constructible
    {
        void Construct();
    }
}
