// Stand-in support (not an Android type): a drawable defined in the app's XML (shape, selector, vector), known by its id.
namespace Standin
{
    public sealed class ResourceDrawable : Android.Graphics.Drawables.Drawable
    {
        public ResourceDrawable(int resourceId) { ResourceId = resourceId; }

        public int ResourceId { get; }

        public override string ToString() => "@drawable/" + ResourceTable.GetName(ResourceId).Name;
    }
}
