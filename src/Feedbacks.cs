/// <summary>
/// Holds fourteen fixed praise phrases in one static string array, read through the field Get.
/// </summary>
public static class Feedbacks
{
	public static string[] Get = new string[]
		{
		"Bravo",
		"Exceptional",
		"Good Job",
		"High five",
		"Nice Going",
		"Numer one",
		"Phenomenal",
		"Rock Star",
		"Sensational",
		"Spectacular",
		"Super Star",
		"Top Score",
		"Unstopable",
		"Wonderful"
	};
}
