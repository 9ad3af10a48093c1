/// <summary>
/// Indices into Constants.ECON_COLUMN_NAMES. Each UPGRADE_*_SOFT value is the first of its
/// upgrade's ten columns (levels 1 to 5, each a soft then a hard price).
/// </summary>
public enum ECON_COLUMNS
{
    ID = 0,
    BASE_COST = 1,
    TUNING_COST = 2,
    PAINT_COST = 3,
    UPGRADE_MASS_SOFT = 4,
    UPGRADE_ENGINE_SOFT = 14,
    UPGRADE_TURBO_SOFT = 24,
    UPGRADE_INTAKE_SOFT = 34,
    UPGRADE_NITROUS_SOFT = 44,
    UPGRADE_EFFICIENCY_SOFT = 54,
    UPGRADE_WHEELS_SOFT = 64
}
