// Namespaces that the report files import without using anything from them.
namespace TELBELIA.Utility { }
namespace TELBELIA.Report.Filter2 { }
namespace DBReports { }
namespace TELBELIADataLib { }
namespace Binder { }
namespace Persistence { }
namespace Gartadex { }
namespace DBMapper.Mapping { }
namespace DBSql { }
namespace SpellChecker { }
namespace EVNENIA.Controls { }
namespace RegDocument.Subjects { }
namespace Data { }
