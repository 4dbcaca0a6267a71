/*
 * Looks up an SSPStorage instance by its string key.
 */
namespace IXBERO.Cloud {
    public interface ISSPStorageController {
        SSPStorage Get(string key);
    }
}
