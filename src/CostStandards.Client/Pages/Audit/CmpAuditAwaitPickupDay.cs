/*
 * Shows the audit trail kept under the table name "AwaitPickupDays", titled "Await Pickup Day
 * Audit". The base page loads the records and draws the header, and this class only replaces the
 * grid with columns listed by hand, so a field of AuditAwaitPickupDay appears only if it is named
 * here.
 */
using CostStandards.Client.Models.Audit;
using CostStandards.Client.Shared.AuditList;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TypeInference = __Blazor.CostStandards.Client.Pages.Audit.CmpAuditAwaitPickupDay.TypeInference;

namespace CostStandards.Client.Pages.Audit
{
    [Route("/AuditAwaitPickupDay")]
    public class CmpAuditAwaitPickupDay : AuditListPage<AuditAwaitPickupDay>
    {
        /// <summary>
        /// The second argument is the table name that the base passes to GetAudit. It must match
        /// the name under which these audit records are kept, or the page stays empty.
        /// </summary>
        public CmpAuditAwaitPickupDay() : base("Await Pickup Day Audit", "AwaitPickupDays") { }

        protected override void RenderGrid(RenderTreeBuilder builder)
        {
            // Binds the base's _loading and audits, so the grid shows its loading state until
            // OnInitializedAsync replaces the initial empty list.
            TypeInference.CreateMudDataGrid_0(builder, 0, 1, _loading, 2, audits, 3, true, 4, true, 5, true, 6, 3, 7, (RenderFragment)(columns =>
            {
                TypeInference.CreatePropertyColumn_1(columns, 8, audits, 9, "Audit Date", 10, x => x.auditDate, 11, "MM/dd/yyyy hh:mm tt", 12, true);
                TypeInference.CreatePropertyColumn_2(columns, 13, audits, 14, "Type", 15, x => x.auditType, 16, true);
                TypeInference.CreatePropertyColumn_3(columns, 17, audits, 18, "User", 19, x => x.userId);
                TypeInference.CreatePropertyColumn_4(columns, 20, audits, 21, "Origin", 22, x => x.originLocation);
                TypeInference.CreatePropertyColumn_5(columns, 23, audits, 24, "Destination", 25, x => x.destinationLocation);
                TypeInference.CreatePropertyColumn_6(columns, 26, audits, 27, "Barge Type", 28, x => x.bargeType);
                TypeInference.CreatePropertyColumn_7(columns, 29, audits, 30, "Days", 31, x => x.nbrOfdays);
                TypeInference.CreatePropertyColumn_8(columns, 32, audits, 33, "Year", 34, x => x.year, 35, true);
            }));
        }
    }
}
