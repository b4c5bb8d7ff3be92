/*
 * Shared enums for colour categories, store platforms, rotation axes, and the lists of hats,
 * decorations and wheel prizes.
 */
using UnityEngine;

public enum ColourType { Team, Wool, Head };
public enum AppStore { GooglePlayStore, IOS, EDITOR };
public enum RotationAxis { X, Y, Z };

/// <summary>
/// A hat's number forms its saved unlock key, e.g. HatUnlocked9 for PARTY_RED, so reordering
/// members changes which saved unlock each hat reads.
/// </summary>
public enum Hat {
	NONE,
	BOWLER,
	TOP,
	COWBOY,
	WIZARD,
	CONE,
	PEAKY,
	JESTER,
	HERO,
	PARTY_RED,
	PARTY_GREEN,
	PARTY_BLUE,
	CAP_RED,
	CAP_GREEN,
	CAP_BLUE,
	LAST_HAT
}

public enum Decoration {
	NONE,
	HORNS,
	HAIR,
	HAIR2,
	SHADES,
	BUNNYEARS,
	BOWLERHAT,
	TOPHAT,
	CONE,
	PARTYHAT_RED,
	PARTYHAT_GREEN,
	PARTYHAT_BLUE,
	LAST_DECO
}

public enum Reward {
	NONE,
	GEM5,
	GEM10,
	HAT_PARTY_RED,
	HAT_PARTY_GREEN,
	HAT_PARTY_BLUE,
	HAT_CAP_RED,
	HAT_CAP_GREEN,
	HAT_CAP_BLUE,
	GEM25,
	GEM50,
	GEM100
}
