// Namespaces the pages import that hold no types of their own.
namespace MelroRio.Client.Controllers { }
namespace MelroRio.Client.Controls.Inputs { }
namespace MelroRio.Client.Helpers.Branding { }
namespace MelroRio.Client.Models.Inputs { }
namespace MelroRio.Client.Resources.Styles { }
namespace MelroRio.Client.Resources.Styles.Themes { }
namespace MelroRio.Client.Services { }
namespace MelroRio.Client.Shared { }
namespace MelroRio.Client.ViewModels { }
