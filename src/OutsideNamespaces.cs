// Namespaces of outside libraries and plug-ins that files import and use nothing from.
namespace SimpleJSON { }
namespace Boomlagoon.JSON { }
namespace fastJSON { }
namespace SmartLocalization { }
namespace Google2u { }
namespace Sigma { }
namespace libt3net.msgpack { }
namespace libt3net.auth2 { }
namespace com.priravio.mars.aldelix.proxy { }
namespace com.priravio.mars.gmcc.proxy { }
namespace com.dorlaria.mars.utils { }
