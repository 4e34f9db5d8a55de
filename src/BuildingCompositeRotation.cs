/// <summary>
/// 合成建物の種類 (BuildingCompositeModel.compositeTypeと同じ値)
/// </summary>
public enum BuildingCompositeRotation
{
	Single = 1,
	Multiple = 2,
	Absorbed = 3
}
