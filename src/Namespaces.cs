// Namespaces that first-commit files import but use nothing from.
namespace ADReg { }
namespace Runner { }
namespace DDB { }
namespace DTM { }
namespace DEMO { }
namespace General { }
namespace CenterCareCore { }
namespace DBMapper { }
namespace Y2015Defs { }
namespace Repository.Classes { }
namespace TELBELIAHybrid { }
namespace TELBELIA.Reports { }
namespace TELBELIA.DomainModel.DataModel { }
namespace TELBELIA.DomainModel.DataMapper { }
namespace Junction { }
