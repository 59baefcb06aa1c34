// Namespaces the page imports that hold none of the types it uses.
namespace Jalsano.Framework.Utility.Licensing { }
namespace Jalsano.Framework.Exception { }
namespace Jalsano.Framework.Web.UI { }
namespace Jalsano.Framework.FileUtility { }
namespace Jalsano.Framework.Logger { }
namespace Jalsano.TDS.BusinessObjects.Reports { }
namespace Jalsano.TDS.BusinessLayer.Utilities { }
namespace Jalsano.TDS.BusinessLayer.Exceptions { }
namespace Jalsano.TDS.BusinessLayer.Enums { }
namespace Jalsano.TDS.Components { }
namespace Jalsano.TDS.Facade { }
namespace Jalsano.Security.BusinessObjects { }
namespace Jalsano.Security.Facade { }
