/*
 * Lists the two key hash choices, MD5 and SHA-256, as ints 0 and 1.
 */
using System.Security.Cryptography;

namespace Evterex.Security.Cryptography
{
    public enum StringEncrypterKeyHashAlgorithm : int { MD5, SHA2_256 }
}
