// Stand-in for the app store's purchase service, namespace Stores: not the store. Nothing is ever paid here.
namespace Stores
{
    /// <summary>The store answers unpaid; the purchase screens call it when they come into the build.</summary>
    public static class Store { }
}
