/*
 * Block drop entry mapped to short JSON keys; weight, minimum and maximum default to 1.
 */
using Newtonsoft.Json;

public class ChestBlockDrops
{
	[JsonProperty("cbDrIdx")]
	public int blockIndex;

	[JsonProperty("cbDrW")]
	public int weight = 1;

	[JsonProperty("cbDrMin")]
	public int dropNumberMin = 1;

	[JsonProperty("cbDrMax")]
	public int dropNumberMax = 1;
}
