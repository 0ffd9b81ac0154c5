namespace evrovel
{
	/// <summary>
	/// Three values kept together, made by kgTriple.New.
	/// </summary>
	public class kgTriple<T, U, V>
	{
		public T first;
		public U second;
		public V third;

		public kgTriple(T first, U second, V third)
		{
			this.first = first;
			this.second = second;
			this.third = third;
		}
	}
}
