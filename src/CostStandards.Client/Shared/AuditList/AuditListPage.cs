/*
 * Base for audit pages. A subclass passes a title and a table name; OnInitializedAsync fetches
 * that table's records through ApiManagerService.GetAudit into audits and clears _loading.
 * BuildRenderTree draws the header, then calls RenderGrid inside its own region. The default grid
 * builds its columns from T's properties by reflection, and subclasses can override RenderGrid to
 * list fixed columns instead.
 */
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using CostStandards.Client.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CostStandards.Client.Shared.AuditList
{
    /// <summary>An audit screen: the page header and one table's audit records, newest first.</summary>
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    public abstract class AuditListPage<T> : ComponentBase
    {
        private const string AuditIcon = Icons.Material.Outlined.LibraryAddCheck;

        [Inject] protected ApiManagerService api { get; set; }

        private readonly string title;
        private readonly string table;
        protected List<T> audits = new List<T>();
        /// <summary>
        /// Starts true so the grid shows its loading state until the first fetch finishes.
        /// </summary>
        protected bool _loading = true;

        protected AuditListPage(string title, string table)
        {
            this.title = title;
            this.table = table;
        }

        protected override async Task OnInitializedAsync()
        {
            audits = (await api.GetAudit<T>(table)).ToList();
            _loading = false;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitleHeader>(0);
            builder.AddAttribute(1, "LeftIcon", AuditIcon);
            builder.AddAttribute(2, "Title", title);
            builder.CloseComponent();
            // The region gives the grid its own sequence numbering, so a RenderGrid that counts
            // from 0 does not clash with the header's 0 to 2.
            builder.OpenRegion(3);
            RenderGrid(builder);
            builder.CloseRegion();
        }

        /// <summary>A column per field of the record; ids are left out.</summary>
        protected virtual void RenderGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDataGrid<T>>(0);
            builder.AddAttribute(1, "Loading", _loading);
            builder.AddAttribute(2, "Items", audits);
            builder.AddAttribute(3, "HorizontalScrollbar", true);
            builder.AddAttribute(4, "Bordered", true);
            builder.AddAttribute(5, "Dense", true);
            builder.AddAttribute(6, "Elevation", 3);
            builder.AddAttribute(7, "Columns", (RenderFragment)(columns =>
            {
                foreach (var property in typeof(T).GetProperties().Where(p => p.PropertyType != typeof(Guid)))
                {
                    var row = Expression.Parameter(typeof(T));
                    columns.OpenComponent<PropertyColumn<T, object>>(8);
                    // Puts a space before each capital that follows a lower-case letter and
                    // upper-cases the first letter. Example: auditDate becomes "audit Date", then
                    // "A" + "udit Date" = "Audit Date"; nbrOfdays becomes "Nbr Ofdays".
                    columns.AddAttribute(9, "Title", char.ToUpper(property.Name[0]) + Regex.Replace(property.Name, "(?<=[a-z])(?=[A-Z])", " ").Substring(1));
                    // Boxes the property to object, so one PropertyColumn<T, object> type fits
                    // every property type.
                    columns.AddAttribute(10, "Property", Expression.Lambda<Func<T, object>>(Expression.Convert(Expression.Property(row, property), typeof(object)), row));
                    // Keying by property name keeps each column matched to the same component
                    // across renders.
                    columns.SetKey(property.Name);
                    columns.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
    }
}
