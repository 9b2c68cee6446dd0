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
        private const string AuditIcon = "<g><path d=\"M20,4v12H8V4H20 M20,2H8C6.9,2,6,2.9,6,4v12c0,1.1,0.9,2,2,2h12c1.1,0,2-0.9,2-2V4C22,2.9,21.1,2,20,2L20,2z M12.47,14 L9,10.5l1.4-1.41l2.07,2.08L17.6,6L19,7.41L12.47,14z M4,6H2v14c0,1.1,0.9,2,2,2h14v-2H4V6z\"/><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g>";

        [Inject] protected ApiManagerService api { get; set; }

        private readonly string title;
        private readonly string table;
        protected List<T> audits = new List<T>();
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
                    columns.AddAttribute(9, "Title", char.ToUpper(property.Name[0]) + Regex.Replace(property.Name, "(?<=[a-z])(?=[A-Z])", " ").Substring(1));
                    columns.AddAttribute(10, "Property", Expression.Lambda<Func<T, object>>(Expression.Convert(Expression.Property(row, property), typeof(object)), row));
                    columns.SetKey(property.Name);
                    columns.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
    }
}
