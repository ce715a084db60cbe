// Namespaces that first-commit files import (`using X;`) but that hold none of the types they use.
namespace ConstDefineData { }
namespace Core { }
namespace Cs { }
namespace Event { }
namespace GameSys { }
namespace JDefined { }
namespace JEntitySys { }
namespace JEnum { }
namespace JLocal { }
namespace JPacket { }
namespace JStruct { }
namespace JWalk { }
namespace Message_Info { }
namespace Resource { }
namespace SCDef { }
namespace UserInfo { }
