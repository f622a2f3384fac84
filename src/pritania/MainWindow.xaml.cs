using System.Windows;
using pritania.Controllers;
using pritania.Utils;

namespace pritania
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            var controller = new MainController();
            AppData.isPooqzone = controller.IsPooqzone();
            if (AppData.isPooqzone)
            {
                controller.RequestCredential(AppData.PooqzoneId);
            }
            else
            {
                // The value the views read as "no credential".
                AppData.Credential = "none";
            }

            // Creates the CarouselControl, which reads AppData.Credential.
            InitializeComponent();
            DataContext = controller.GetContext(this);
        }
    }
}
