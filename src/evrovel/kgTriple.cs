/*
 * Static helpers let type inference create generic kgTriple values and arrays.
 */
namespace evrovel
{
	public static class kgTriple
	{
		public static kgTriple<T, U, V> New<T, U, V>(T t, U u, V v)
		{
			return new kgTriple<T, U, V>(t, u, v);
		}
		public static kgTriple<T, U, V>[] NewArr<T, U, V>(params kgTriple<T, U, V>[] triples)
		{
			// Returns the params array itself, so a caller-passed array is shared, not copied.
			return triples;
		}
	}
}
