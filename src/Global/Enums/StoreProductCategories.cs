/*
 * Store product categories; Unknown is 0, the enum's default value.
 */
namespace CIGEnums
{
    public enum StoreProductCategory
    {
        Unknown,
        Shop,
        ShopSale
    }
}
