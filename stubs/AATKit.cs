/*
 * Stand-in for the AATKit ad SDK: it remembers the placements created and prints the fullscreen
 * ad it would show. No ad service is reached.
 */
using System;
using System.Collections.Generic;

public static class AATKitBinding
{
	public enum PlacementSize
	{
		Fullscreen
	}

	private static readonly Dictionary<string, PlacementSize> s_placements = new Dictionary<string, PlacementSize>();

	public static void Init(string objectName) { }
	public static void ConfigureNetworks() { }
	public static void EnablePromo() { }
	public static void CreatePlacement(string placementName, PlacementSize size) { s_placements[placementName] = size; }
	public static void StartPlacementAutoReload(string placementName) { }

	public static void ShowPlacement(string placementName)
	{
		Console.WriteLine(s_placements.ContainsKey(placementName) ? "Fullscreen ad shown: " + placementName : "No placement named " + placementName);
	}
}
