// Stand-in for UnityEngine.SceneManagement (Unity engine), written for this project: the code only has a using of the namespace,
// and a namespace needs a type to exist in the assembly.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
