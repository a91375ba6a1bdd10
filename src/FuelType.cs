/// <summary>
/// Order matters: HUDFuelGun indexes its particle systems by this value.
/// </summary>
public enum FuelType
{
	Gasoline,
	Diesel,
}
