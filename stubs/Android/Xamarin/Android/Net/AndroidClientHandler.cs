// Stand-in for Xamarin.Android.Net.AndroidClientHandler: the platform's HTTP handler is the plain .NET one here.
namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : System.Net.Http.HttpClientHandler
    {
    }
}
