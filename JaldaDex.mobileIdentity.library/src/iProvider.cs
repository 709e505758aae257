/*
 * Contract for reading and writing a document file under a byte key, implemented by XmlProvider.
 */
namespace JaldaDex.mobileIdentity.library
{
    public interface iProvider
    {
        mobileIdentityDocument Open(string Path, byte[] Key);
        void Save(mobileIdentityDocument miDocument, string Path, byte[] Key);
    }
}
