using System;
using System.Globalization;

/// <summary>
/// An amount of any size, held as a double. ^ is the power operator.
/// </summary>
[Serializable]
public struct BigNum
{
	public double Value;

	public BigNum(double value)
	{
		Value = value;
	}

	public static BigNum Zero { get { return new BigNum(0); } }

	public static implicit operator BigNum(double value) { return new BigNum(value); }

	public static BigNum operator -(BigNum a) { return -a.Value; }
	public static BigNum operator +(BigNum a, BigNum b) { return a.Value + b.Value; }
	public static BigNum operator -(BigNum a, BigNum b) { return a.Value - b.Value; }
	public static BigNum operator *(BigNum a, BigNum b) { return a.Value * b.Value; }
	public static BigNum operator /(BigNum a, BigNum b) { return a.Value / b.Value; }
	public static BigNum operator ^(BigNum a, BigNum b) { return Math.Pow(a.Value, b.Value); }

	public static bool operator ==(BigNum a, BigNum b) { return a.Value == b.Value; }
	public static bool operator !=(BigNum a, BigNum b) { return a.Value != b.Value; }
	public static bool operator <(BigNum a, BigNum b) { return a.Value < b.Value; }
	public static bool operator >(BigNum a, BigNum b) { return a.Value > b.Value; }
	public static bool operator <=(BigNum a, BigNum b) { return a.Value <= b.Value; }
	public static bool operator >=(BigNum a, BigNum b) { return a.Value >= b.Value; }

	public override bool Equals(object obj)
	{
		return obj is BigNum && Value.Equals(((BigNum)obj).Value);
	}

	public override int GetHashCode()
	{
		return Value.GetHashCode();
	}

	public static BigNum Max(BigNum a, BigNum b) { return Math.Max(a.Value, b.Value); }
	public static BigNum Min(BigNum a, BigNum b) { return Math.Min(a.Value, b.Value); }

	public BigNum Round() { return Math.Round(Value); }
	public BigNum Floor() { return Math.Floor(Value); }

	public override string ToString()
	{
		return Value.ToString("#,0.##", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Three significant digits, cut rather than rounded, then a suffix per thousand: K, M, B, T,
	/// then aa, ab, ... az, ba, ... So 999 gives "999", 1234 "1.23K", 45678901 "45.6M", 1e15 "1aa"
	/// and 0.125 "0.12".
	/// </summary>
	public string ToShortString()
	{
		double value = Math.Abs(Value);
		int group = 0;
		for (; value >= 1000 && !double.IsInfinity(value); value /= 1000)
			group++;

		// The small epsilon keeps 1.23 from showing as 1.22 after the divisions above.
		double scale = value < 10 ? 100 : value < 100 ? 10 : 1;
		string text = (Math.Floor(value * scale + 1e-6) / scale).ToString("0.##", CultureInfo.InvariantCulture);

		string suffix = "";
		if (group > 4)
			suffix = "" + (char)('a' + (group - 5) / 26) + (char)('a' + (group - 5) % 26);
		else if (group > 0)
			suffix = "KMBT".Substring(group - 1, 1);

		return (Value < 0 ? "-" : "") + text + suffix;
	}
}
