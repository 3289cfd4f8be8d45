/// <summary>
/// Objective identifiers, numbered from 1 with implicit values, so each ObjectiveN member equals N.
/// The closing entries follow on, with TheEnd1 at 194, TheEnd2 at 195 and TheEnd3 at 196. Members
/// are grouped in blocks under the comment titles, mostly five or six long, but Frozen Tundra has
/// seven and Wheelchair has one. No member is 0, so default(ObjectiveID) names no objective.
/// Because every value after the first is implicit, inserting a member anywhere renumbers all
/// members that follow it.
/// </summary>
public enum ObjectiveID
{
    //Noobs
    Objective1 = 1,
    Objective2,
    Objective3,
    Objective4,
    Objective5,
    Objective6,

    //TrolleyDriver
    Objective7,
    Objective8,
    Objective9,
    Objective10,
    Objective11,
    Objective12,

    //Athlete
    Objective13,
    Objective14,
    Objective15,
    Objective16,
    Objective17,
    Objective18,

    //Coin Collector
    Objective19,
    Objective20,
    Objective21,
    Objective22,
    Objective23,
    Objective24,

    //Tourist
    Objective25,
    Objective26,
    Objective27,
    Objective28,
    /// <summary>
    /// Tourist ends at 29 after only five members, so Stunt Rider begins at 30.
    /// </summary>
    Objective29,

    //Stunt Rider
    Objective30,
    Objective31,
    Objective32,
    Objective33,
    Objective34,
    Objective35,

    //Witch
    Objective36,
    Objective37,
    Objective38,
    Objective39,
    Objective40,
    Objective41,

    //Arsonist
    Objective42,
    Objective43,
    Objective44,
    Objective45,
    Objective46,
    Objective47,

    //Chainsaw Juggler
    Objective48,
    Objective49,
    Objective50,
    Objective51,
    /// <summary>
    /// Chainsaw Juggler holds five members, 48 to 52, so Frozen Tundra starts at 53.
    /// </summary>
    Objective52,
  
    //Frozen Tundra
    Objective53,
    Objective54,
    Objective55,
    Objective56,
    Objective57,
    Objective58,
    /// <summary>
    /// Frozen Tundra is the longest block, with seven members from 53 to 59.
    /// </summary>
    Objective59,
    
    //Undead General
    Objective60,
    Objective61,
    Objective62,
    Objective63,
    Objective64,

    //Torero
    Objective65,
    Objective66,
    Objective67,
    Objective68,
    Objective69,
    Objective70,

    //Pyromaniac
    Objective71,
    Objective72,
    Objective73,
    Objective74,
    Objective75,

    //Wizard
    Objective76,
    Objective77,
    Objective78,
    Objective79,
    Objective80,
    Objective81,

    //Bad Boy
    Objective82,
    Objective83,
    Objective84,
    Objective85,
    Objective86,

    //Powerloader
    Objective87,
    Objective88,
    Objective89,
    Objective90,
    Objective91,

    //Hair stylist
    Objective92,
    Objective93,
    Objective94,
    Objective95,
    Objective96,

    //Foot Soldier
    Objective97,
    Objective98,
    Objective99,
    Objective100,
    Objective101,

    //Netter
    Objective102,
    Objective103,
    Objective104,
    Objective105,
    Objective106,

    //Team Mascot
    Objective107,
    Objective108,
    Objective109,
    Objective110,
    Objective111,

    //Potty Mouth
    Objective112,
    Objective113,
    Objective114,
    Objective115,
    Objective116,

    //Vulcanizer
    Objective117,
    Objective118,
    Objective119,
    Objective120,
    Objective121,
    
    //Beekeeper
    Objective122,
    Objective123,
    Objective124,
    Objective125,
    Objective126,

    //Bad Ass
    Objective127,
    Objective128,
    Objective129,
    Objective130,
    Objective131,
    /// <summary>
    /// Bad Ass runs six members, 127 to 132, one more than the blocks after it.
    /// </summary>
    Objective132,

    //Santa
    Objective133,
    Objective134,
    Objective135,
    Objective136,
    Objective137,

    //Cowboy
    Objective138,
    Objective139,
    Objective140,
    Objective141,
    Objective142,

    //Equestrian
    Objective143,
    Objective144,
    Objective145,
    Objective146,
    Objective147,

    //Chainsaw Slayer
    Objective148,
    Objective149,
    Objective150,
    Objective151,
    Objective152,

    //Lasso Expert
    Objective153,
    Objective154,
    Objective155,
    Objective156,
    Objective157,

    //Slime Fighter
    Objective158,
    Objective159,
    Objective160,
    Objective161,
    Objective162,

    //Bea
    Objective163,
    Objective164,
    Objective165,
    Objective166,
    Objective167,

    //Ostrich
    Objective168,
    Objective169,
    Objective170,
    Objective171,
    Objective172,

    //Fart Master
    Objective173,
    Objective174,
    Objective175,
    Objective176,
    Objective177,

    //Bamboo
    Objective178,
    Objective179,
    Objective180,
    Objective181,
    Objective182,

    //Turbo jump
    Objective183,
    Objective184,
    Objective185,
    Objective186,
    Objective187,

    //Cluck Norris
    Objective188,
    Objective189,
    Objective190,
    Objective191,
    Objective192,
    
    //Wheelchair
    Objective193,
    
    //End
    TheEnd1,
    /// <summary>
    /// Objective193 is the last numbered objective, so TheEnd1 takes 194 and this member takes 195.
    /// </summary>
    TheEnd2,
    /// <summary>
    /// At 196 this is the highest value, and a member appended after it leaves all earlier values
    /// unchanged.
    /// </summary>
    TheEnd3,
}
