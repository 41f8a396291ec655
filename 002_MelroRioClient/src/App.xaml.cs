/*
 * Starts the MAUI application, loading its XAML, then shows the page from
 * AppController.InitApplication.
 */
using Microsoft.Maui.Controls;

namespace MelroRio.Client
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = AppController.InitApplication();
        }
    }
}
