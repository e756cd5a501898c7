// Stand-in for Unity's UI and in-app purchase modules: the game only names them in using
// directives.
namespace UnityEngine.UI {
}

namespace UnityEngine.Purchasing {
}
