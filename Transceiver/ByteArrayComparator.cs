/*
 * Compares byte arrays by content and hashes them by the sum of their bytes, so arrays can act as
 * keys in hashed collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Transceiver {
  internal class ByteArrayComparator : IEqualityComparer<byte[]> {
    public bool Equals(byte[] left, byte[] right) {
      if (left == null || right == null)
        return left == right;

      return left.SequenceEqual(right);
    }

    public int GetHashCode(byte[] Key) {
      if (Key == null)
        throw new ArgumentNullException(nameof(Key));

      // Equal contents always give equal sums, but reordered arrays collide: {1,2} and {2,1} both
      // hash to 3.
      return Key.Sum(B => B);
    }
  }
}
