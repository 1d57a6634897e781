// Stand-in for plug-in namespaces that src imports but uses nothing from (Odin, CodeControl, Vive input, SteamVR interaction system).
namespace Sirenix.OdinInspector { }
namespace CodeControl { }
namespace HTC.UnityPlugin.Vive { }
namespace Valve.VR.InteractionSystem { }
