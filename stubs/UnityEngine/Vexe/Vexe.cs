// Stand-in for VFW (Vexe Framework, an inspector extension): a script imports Vexe.Runtime.Types and
// uses nothing from it, so the namespace only has to exist. Its base script type stands here.
namespace Vexe.Runtime.Types
{
    public abstract class BetterBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
