using System;
using System.IO;
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    /// <summary>
    /// The view model only closes the page; the page completes Base64Result (the photo as base64, or
    /// empty when the user goes back), which MediaService awaits.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoCroppingPage : ContentPageBase<PhotoCroppingViewModel>
    {
        public PhotoCroppingPage(PhotoCroppingViewModel vm) : base(vm)
        {
            InitializeComponent();
        }

        async void Done_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoneCommand.ExecuteAsync();
            ViewModel.Base64Result.TrySetResult(Convert.ToBase64String(File.ReadAllBytes(ViewModel.FileName)));
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.Base64Result.TrySetResult(string.Empty);
            return base.OnBackButtonPressed();
        }
    }
}
