/// <summary>
/// Face accessory IDs with none as zero; values follow declaration order, so inserting a member
/// shifts every later value.
/// </summary>
public enum FaceAccessoryID
{
	none,
	Beak,
	BlackSunGlasses,
	Blindfold,
	FuturisticGoggles,
	GoogleGlasses,
	GreenGlasses,
	MasqueradeMask,
	MiniBaneMask,
	Mustache,
	NerdyGlasses,
	NurseMask,
	Pacifier,
	SawMask,
	SpencerBeard,
	VisorGlasses,
	WhiteStripeGlasses,
	CurlyMustache,
	PurpleShades,
	ScarabMask,
	GooglyEyes,
	HappySmile,
	ScubaMask,
	ClownNose,
	MarioNose,
	RudolphNose,
	ThinBlackGlasses,
	BlackMask
}
