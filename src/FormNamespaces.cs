// Namespaces the forms import (using) and take nothing from.
namespace Logs { }
namespace DayCareLib { }
namespace Common { }
namespace utils { }
namespace TELBELIA { }
namespace CommonReport { }
namespace ZENSALIXApplication.FaceSheet8 { }
namespace ZENSALIXApplication.SVISIT2 { }
namespace Utils.Report { }
namespace Light { }
