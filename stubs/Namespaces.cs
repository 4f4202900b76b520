// Stand-in for the plug-in namespaces that the game's files import but take nothing from
// (dependency injection and tween libraries, the studio's camera module, an audio plug-in, the
// PlayMaker state machines, the publisher's ads plug-ins, the I2 localization plug-in, DragonBones,
// a shared module). Each holds one internal marker, since a namespace with no type does not exist
// for the compiler.
namespace Adic { internal static class NamespaceMarker { } }
namespace Zenject { internal static class NamespaceMarker { } }
namespace DG.Tweening { internal static class NamespaceMarker { } }
namespace ZenmeNia.PersonalCamera { internal static class NamespaceMarker { } }
namespace strange.extensions.mediation.impl { internal static class NamespaceMarker { } }
namespace DarkTonic.MasterAudio { internal static class NamespaceMarker { } }
namespace strange.extensions.command.impl { internal static class NamespaceMarker { } }
namespace Holoville.HOTween.Plugins { internal static class NamespaceMarker { } }
namespace HutongGames.PlayMaker { internal static class NamespaceMarker { } }
namespace TabTale.Plugins.Ads { internal static class NamespaceMarker { } }
namespace I2.Loc { internal static class NamespaceMarker { } }
namespace Shared { internal static class NamespaceMarker { } }
namespace DragonBones { internal static class NamespaceMarker { } }
namespace TabTale.Plugins.Ttp { internal static class NamespaceMarker { } }
