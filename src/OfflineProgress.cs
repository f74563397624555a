using System;
using System.Collections.Generic;

/// <summary>
/// A span of simulated time and what it earned in each currency.
/// </summary>
public class OfflineProgress
{
	public TimeSpan TimeSpan;
	public List<IncrementalAmount> Diff;
}
