/// <summary>
/// The road decoration of one road block; the "_I" themes are the same scenery flipped.
/// </summary>
public enum LevelTheme {
	Bridge,
	Bridge_Desert,
	Tunnel,
	City_0, City_1, City_2, City_3, City_4,
	City_0_I, City_1_I, City_2_I, City_3_I, City_4_I,
	Country_0, Country_1, Country_2, Country_3, Country_4,
	Country_0_I, Country_1_I, Country_2_I, Country_3_I, Country_4_I,
	Desert_0, Desert_1, Desert_2, Desert_3, Desert_4,
	Desert_0_I, Desert_1_I, Desert_2_I, Desert_3_I, Desert_4_I
}
