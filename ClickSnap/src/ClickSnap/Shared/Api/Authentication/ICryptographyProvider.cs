/*
 * Contracts for keyed hashes and plain hash objects, each chosen by an algorithm name string;
 * ICryptographyProvider hands out IHashAlgorithm instances.
 */
namespace ClickSnap.Shared.Api.Authentication
{
    public interface ICryptographyProvider
    {
        byte[] ComputeKeyedHash(string algorithm, byte[] key, byte[] data);
        IHashAlgorithm HashAlgorithm(string algorithm);
    }

    public interface IHashAlgorithm
    {
        byte[] ComputeHash(byte[] buffer);
    }
}
