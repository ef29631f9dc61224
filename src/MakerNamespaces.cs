// Namespaces that src files import but that hold nothing the game uses; declaring them lets
// those using lines resolve. (IxriLio.Helper.Attribute holds LetterSpacing, CustomPhysics the
// physics types.)
namespace Code.Common { }
namespace GamePlay { }
namespace History.Tutorial { }
namespace IxriLio.Data { }
namespace IxriLio.PinePlugIn.StoreManager { }
namespace PeltaTro { }
namespace Pine { }
namespace PROJECT.Common { }
namespace PROJECT.ConstEnum { }
namespace PROJECT.Constant { }
namespace PROJECT.GameData { }
namespace PublicEnum { }
namespace QL { }
namespace ReadOnlys { }
namespace TalsaRio.TalsaRio { }
