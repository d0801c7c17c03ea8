/*
 * Turns algorithm names into System.Security.Cryptography objects. ComputeKeyedHash creates a
 * keyed hash, sets its key and hashes the data in one step; HashAlgorithm wraps a named algorithm
 * in the nested class, whose ComputeHash forwards to it.
 */
using ClickSnap.Shared.Api.Authentication;
using System.Security.Cryptography;

namespace ClickSnap.Droid.Shared.Providers
{
    public class CryptographyProvider : ICryptographyProvider
    {
        public byte[] ComputeKeyedHash(string algorithm, byte[] key, byte[] data)
        {
            // The factory returns null for a name it does not recognise, so the key assignment
            // then throws.
            var hash = KeyedHashAlgorithm.Create(algorithm);
            hash.Key = key;

            return hash.ComputeHash(data);
        }

        public IHashAlgorithm HashAlgorithm(string algorithm)
        {
            return new CryptographyHashAlgorithm(System.Security.Cryptography.HashAlgorithm.Create(algorithm));
        }

        public class CryptographyHashAlgorithm : IHashAlgorithm
        {
            private readonly System.Security.Cryptography.HashAlgorithm _algorithm;

            public CryptographyHashAlgorithm(System.Security.Cryptography.HashAlgorithm algorithm)
            {
                _algorithm = algorithm;
            }

            public byte[] ComputeHash(byte[] buffer)
            {
                return _algorithm.ComputeHash(buffer);
            }
        }
    }
}
