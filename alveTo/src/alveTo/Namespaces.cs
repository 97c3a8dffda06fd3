// Namespaces that files here import but take nothing from.
namespace velterio.Common.Extensions { }
namespace Prism.AppModel { }
namespace Prism.Services { }
