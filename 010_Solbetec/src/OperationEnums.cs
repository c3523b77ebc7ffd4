/// <summary>
/// Two plain integer enums; in OperationCode, Default is an alias of Code0, since both are 0.
/// </summary>
public enum OperationStep : int
{
	Step0 = 0,
	Step1 = 1,
	Step2 = 2,
	Step3 = 3,
	Step4 = 4,
	Step5 = 5,
}

public enum OperationCode : int
{
	Code0 = 0,
	Code1 = 1,
	Code2 = 2,
	Code3 = 3,
	Code4 = 4,
	Code5 = 5,
	Code6 = 6,
	Code7 = 7,
	Code8 = 8,
	Code9 = 9,
	Code10 = 10,
	Code11 = 11,
	Default = 0,
}
