/*
 * Declares one routable audit page per cost table. Each page is a subclass of the generic
 * AuditListPage over one audit model, and it adds no behaviour of its own. It only hands the base
 * constructor a display title and a table name. Changing a page therefore means changing the
 * title, the table name, the model type or the route. The table names have the form
 * ApiManagerService.GetAudit appends to api/audit/; for example, TonsPerBarges would give
 * api/audit/TonsPerBarges.
 */
using CostStandards.Client.Models.Audit;
using CostStandards.Client.Shared.AuditList;
using Microsoft.AspNetCore.Components;

namespace CostStandards.Client.Pages.Audit
{
    [Route("/AuditBargeType")]
    public class CmpAuditBargeType : AuditListPage<AuditBargeTypeCost>
    {
        public CmpAuditBargeType() : base("Barge Type Audit", "BargeTypeCosts") { }
    }

    [Route("/AuditCleaning")]
    public class CmpAuditCleaning : AuditListPage<AuditCleaningCost>
    {
        public CmpAuditCleaning() : base("Cleaning Audit", "CleaningCosts") { }
    }

    [Route("/AuditEmptyProration")]
    public class CmpAuditEmptyProration : AuditListPage<AuditEmptyProrationCost>
    {
        public CmpAuditEmptyProration() : base("Empty Proration Audit", "EmptyProrationCosts") { }
    }

    [Route("/AuditFuel")]
    public class CmpAuditFuel : AuditListPage<AuditFuelCost>
    {
        public CmpAuditFuel() : base("Fuel Audit", "FuelCosts") { }
    }

    /// <summary>
    /// The route and title say Hold For Loading Day, but the model and table name are the
    /// PoolingDay ones. This matches NavMenu's /HoldForLoadingDay screen and ApiManagerService's
    /// api/PoolingDayCosts path.
    /// </summary>
    [Route("/AuditHoldForLoadingDay")]
    public class CmpAuditHoldForLoadingDay : AuditListPage<AuditPoolingDayCost>
    {
        public CmpAuditHoldForLoadingDay() : base("Hold For Loading Day Audit", "PoolingDayCosts") { }
    }

    [Route("/AuditInterchangePort")]
    public class CmpAuditInterchangePort : AuditListPage<AuditInterchangePortCost>
    {
        public CmpAuditInterchangePort() : base("Interchange Port Audit", "InterchangePortCosts") { }
    }

    [Route("/AuditLocation")]
    public class CmpAuditLocation : AuditListPage<AuditLocationCost>
    {
        public CmpAuditLocation() : base("Location Audit", "LocationCosts") { }
    }

    [Route("/AuditOverhead")]
    public class CmpAuditOverhead : AuditListPage<AuditOverheadCost>
    {
        public CmpAuditOverhead() : base("Overhead Audit", "OverheadCosts") { }
    }

    [Route("/AuditTowSize")]
    public class CmpAuditTowSize : AuditListPage<AuditTowSizeCost>
    {
        public CmpAuditTowSize() : base("Tow Size Audit", "TowSizeCosts") { }
    }

    [Route("/AuditUnitTowBoat")]
    public class CmpAuditUnitTowBoat : AuditListPage<AuditUnitTowBoatCost>
    {
        public CmpAuditUnitTowBoat() : base("Unit Tow Boat Audit", "UnitTowBoatCosts") { }
    }

    /// <summary>
    /// The table name here is TonsPerBarges, with no "Costs" suffix, in line with
    /// ApiManagerService's api/TonsPerBarges path.
    /// </summary>
    [Route("/AuditTonsPerBarge")]
    public class CmpAuditTonsPerBarge : AuditListPage<AuditTonsPerBarge>
    {
        public CmpAuditTonsPerBarge() : base("Tons Per Barge Audit", "TonsPerBarges") { }
    }
}
