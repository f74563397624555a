/*
 * A value type pairing a currency with a BigNum amount. Negation and scaling keep the currency.
 * Addition requires matching currencies, so mixed amounts must be converted first. Serialization
 * stores the currency as a byte and the amount as its double value.
 */
using UnityEngine;
using System;
using I2.Loc;
using Pomelo.Serialization;

[System.Serializable]
public struct IncrementalAmount : IKeyBasedSerializable
{
	public IncrementalCurrency Currency;
	public BigNum Amount;
	
	public IncrementalAmount(IncrementalCurrency currency, BigNum amount)
	{
		this.Currency = currency;
		this.Amount = amount;
	}
	
	public static IncrementalAmount operator -(IncrementalAmount n1)
	{
		return new IncrementalAmount(n1.Currency,-n1.Amount);
	}
	
	public static IncrementalAmount operator +(IncrementalAmount n1, IncrementalAmount n2)
	{
		// Dollars plus Taps throws ArgumentException instead of producing a sum.
		if(n1.Currency != n2.Currency)
			throw new System.ArgumentException("Invalid attempt to add two amounts of different currencies");
		else
			return new IncrementalAmount(n1.Currency, n1.Amount + n2.Amount);
	}
	
	public static IncrementalAmount operator *(IncrementalAmount n1, double n2)
	{
		// The double is converted to BigNum before multiplying.
		return new IncrementalAmount(n1.Currency, n1.Amount * (BigNum)n2);
	}
	
	public static IncrementalAmount operator *(IncrementalAmount n1, BigNum n2)
	{
		return new IncrementalAmount(n1.Currency, n1.Amount * n2);
	}
	
	public override string ToString()
	{
		return this.Currency + " " + this.Amount;
	}

	public void Serialize(KeyBasedSerializer serializer)
	{
		// Deserialize reads this byte back with the matching cast to IncrementalCurrency.
		serializer.AddByte("Currency", (byte)this.Currency);
		serializer.AddDouble("Amount", this.Amount.Value);
	}

	public void Deserialize(KeyBasedDeserializer deserializer)
	{
		this.Currency = (IncrementalCurrency)deserializer.ReadByte("Currency");
		this.Amount = new BigNum(deserializer.ReadDouble("Amount"));
	}
}
