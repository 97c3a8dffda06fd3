// Namespaces that files here import but take nothing from.
namespace valmeRa.Reporting { }
namespace valmeRa.Upload.Models { }
namespace valmeRa.Persistence.Entities { }
namespace velterio.Common.Services.Health { }
namespace velterio.Common.Utility.Log { }
