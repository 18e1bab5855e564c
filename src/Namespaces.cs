// Namespaces that usings in src name and that hold nothing yet.
namespace GARRETRA.Data.UI { }
namespace GARRETRA.MiniGame.ScoringSystem { }
namespace GARRETRA.Core.DataStore { }
namespace com.kleberswf.lib.ui { }
namespace GARRETRA.Repository { }
namespace GARRETRA.Script.Core { }
namespace LansaRen.Cangkulan.UI { }
namespace GARRETRA.Utility.DebugView { }
namespace GARRETRA.Loading { }
namespace GARRETRA.Content { }
