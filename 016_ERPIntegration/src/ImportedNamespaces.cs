// Namespaces that files of 016 import and that stand nowhere in the parts; nothing in the importing files needs a
// type from them. Declared here empty so the given using lines stay as written.
namespace ERP.Entities.Constantes { }
namespace ERP.Entities.Enum { }
namespace ERP.Entities.GraphModel { }
namespace ERP.Entities.Models { }
namespace ERP.Entities.Queries { }
namespace Fennetix.Tools { }
