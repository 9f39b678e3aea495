// Stand-in for the skeletal-animation runtime DragonBones: src/CoreOpenUI.cs only names the namespace
// in a using, so it holds one armature component with nothing in it.
namespace DragonBones
{
    public class UnityArmatureComponent : UnityEngine.MonoBehaviour { }
}
