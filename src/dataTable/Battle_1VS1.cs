namespace dataTable
{
	public static class Battle_1VS1
	{
		/// <summary>
		/// Grades of the 1vs1 ranking, as the GRADE column of 1VS1REAL_GRADE holds them.
		/// </summary>
		public enum PVP_RANK_GRADE
		{
			BRONZE = 1,
			SILVER,
			GOLD,
			PREMIUM,
		}
	}

	/// <summary>
	/// Columns of the 1VS1REAL_GRADE table, which runs the point ranges StartPoint to EndPoint.
	/// </summary>
	public enum Battle_1VS1_GradeCSV
	{
		TierGroupNamingId = 1,
		Grade,
		Tier,
		StartPoint,
		EndPoint,
	}
}
