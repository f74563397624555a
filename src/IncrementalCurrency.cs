/// <summary>
/// The goods of the ages, Taps first; Dollars replace the others once money is invented. Saved as a
/// byte. Invalid marks a free or unknown price.
/// </summary>
public enum IncrementalCurrency
{
	Taps,
	Berries,
	Fish,
	Meat,
	Wood,
	Stone,
	Bronze,
	Dollars,
	Steel,
	Oil,
	Electricity,
	Fuel,
	Count,
	Invalid
}
