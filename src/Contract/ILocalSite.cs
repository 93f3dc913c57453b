/*
 * Declares a local space that can also report the sheet it belongs to.
 */
namespace Founder.Brabetra.Impo.Contract
{
    public abstract class ILocalSite : ILocalSpace
    {
        public abstract ISheetInner Sheet();
    }
}
