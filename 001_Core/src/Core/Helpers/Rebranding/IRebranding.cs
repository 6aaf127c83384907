/*
 * Per-brand settings: the active Brand, flags for language settings and a demo, and the brand's
 * demo address, website, emails, privacy page and store link.
 */
namespace Core.Helpers.Rebranding
{
    public interface IRebranding
    {
        Brand Brand { get; }
        bool IsLanguageSettingsAvailable { get; }
        bool IsNovosibirskDemoAvailable { get; }
        string DemoServerAddress { get; }
        string Website { get; }
        string SupportEmail { get; }
        string InfoEmail { get; }
        string UxEmail { get; }
        string PrivacyPolicyPage { get; }
        string AppstoreUrl { get; }
    }
}
