/*
 * Static generic helpers that open MudBlazor data grid and property column components, with their
 * type arguments inferred from the arguments passed in rather than named explicitly. Each Create
 * method opens one component at the given sequence number, adds its attributes in a fixed order
 * under paired sequence numbers, and closes it. The grid's IEnumerable<T> Items fixes T. Each
 * column takes that same sequence as a parameter, so its T matches the grid's, while TProperty
 * comes from the Property expression. The column variants differ only in which optional attributes
 * they add: Format, StickyLeft, StickyRight, or none.
 */
namespace __Blazor.CostStandards.Client.Pages.Audit.CmpAuditAwaitPickupDay
{
    internal static class TypeInference
    {
        /// <summary>
        /// Attribute names must match MudDataGrid&lt;T&gt; parameter names exactly, because a
        /// misspelt name fails at render time, not at build time. Columns is a RenderFragment whose
        /// content is where the column helpers below are called.
        /// </summary>
        public static void CreateMudDataGrid_0<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Boolean __arg0, int __seq1, global::System.Collections.Generic.IEnumerable<T> __arg1, int __seq2, global::System.Boolean __arg2, int __seq3, global::System.Boolean __arg3, int __seq4, global::System.Boolean __arg4, int __seq5, global::System.Int32 __arg5, int __seq6, global::Microsoft.AspNetCore.Components.RenderFragment __arg6)
        {
        __builder.OpenComponent<global::MudBlazor.MudDataGrid<T>>(seq);
        __builder.AddAttribute(__seq0, "Loading", __arg0);
        __builder.AddAttribute(__seq1, "Items", __arg1);
        __builder.AddAttribute(__seq2, "HorizontalScrollbar", __arg2);
        __builder.AddAttribute(__seq3, "Bordered", __arg3);
        __builder.AddAttribute(__seq4, "Dense", __arg4);
        __builder.AddAttribute(__seq5, "Elevation", __arg5);
        __builder.AddAttribute(__seq6, "Columns", __arg6);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Assigns each input straight to its out parameter. A caller can pass expressions in and
        /// get locals back, so each expression is evaluated once even when its value is later used
        /// both for inference and for CreateMudDataGrid_0. The Columns fragment is not captured
        /// here.
        /// </summary>
        public static void CreateMudDataGrid_0_CaptureParameters<T>(global::System.Boolean __arg0, out global::System.Boolean __arg0_out, global::System.Collections.Generic.IEnumerable<T> __arg1, out global::System.Collections.Generic.IEnumerable<T> __arg1_out, global::System.Boolean __arg2, out global::System.Boolean __arg2_out, global::System.Boolean __arg3, out global::System.Boolean __arg3_out, global::System.Boolean __arg4, out global::System.Boolean __arg4_out, global::System.Int32 __arg5, out global::System.Int32 __arg5_out)
        {
        __arg0_out = __arg0;
        __arg1_out = __arg1;
        __arg2_out = __arg2;
        __arg3_out = __arg3;
        __arg4_out = __arg4;
        __arg5_out = __arg5;
        }
        /// <summary>
        /// __syntheticArg0 is never added as an attribute; it exists only so type inference binds T
        /// from the grid's item sequence, keeping a column's T equal to the grid's. For example,
        /// items typed IEnumerable&lt;Row&gt; with Property r =&gt; r.Date give
        /// PropertyColumn&lt;Row, DateTime&gt;. Format is a format string for the property value,
        /// and StickyLeft pins the column to the left edge during horizontal scrolling.
        /// </summary>
        public static void CreatePropertyColumn_1<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, global::System.Collections.Generic.IEnumerable<T> __syntheticArg0, int __seq0, global::System.String __arg0, int __seq1, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> __arg1, int __seq2, global::System.String __arg2, int __seq3, global::System.Boolean __arg3)
        {
        __builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
        __builder.AddAttribute(__seq0, "Title", __arg0);
        __builder.AddAttribute(__seq1, "Property", __arg1);
        __builder.AddAttribute(__seq2, "Format", __arg2);
        __builder.AddAttribute(__seq3, "StickyLeft", __arg3);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Same as _1 without Format, so only Title, Property and StickyLeft reach the column.
        /// </summary>
        public static void CreatePropertyColumn_2<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, global::System.Collections.Generic.IEnumerable<T> __syntheticArg0, int __seq0, global::System.String __arg0, int __seq1, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> __arg1, int __seq2, global::System.Boolean __arg2)
        {
        __builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
        __builder.AddAttribute(__seq0, "Title", __arg0);
        __builder.AddAttribute(__seq1, "Property", __arg1);
        __builder.AddAttribute(__seq2, "StickyLeft", __arg2);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Minimal column with only Title and Property. _4 through _7 have an identical signature
        /// and body, so each of them produces the same component.
        /// </summary>
        public static void CreatePropertyColumn_3<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, global::System.Collections.Generic.IEnumerable<T> __syntheticArg0, int __seq0, global::System.String __arg0, int __seq1, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> __arg1)
        {
        __builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
        __builder.AddAttribute(__seq0, "Title", __arg0);
        __builder.AddAttribute(__seq1, "Property", __arg1);
        __builder.CloseComponent();
        }
        public static void CreatePropertyColumn_4<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, global::System.Collections.Generic.IEnumerable<T> __syntheticArg0, int __seq0, global::System.String __arg0, int __seq1, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> __arg1)
        {
        __builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
        __builder.AddAttribute(__seq0, "Title", __arg0);
        __builder.AddAttribute(__seq1, "Property", __arg1);
        __builder.CloseComponent();
        }
        public static void CreatePropertyColumn_5<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, global::System.Collections.Generic.IEnumerable<T> __syntheticArg0, int __seq0, global::System.String __arg0, int __seq1, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> __arg1)
        {
        __builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
        __builder.AddAttribute(__seq0, "Title", __arg0);
        __builder.AddAttribute(__seq1, "Property", __arg1);
        __builder.CloseComponent();
        }
        public static void CreatePropertyColumn_6<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, global::System.Collections.Generic.IEnumerable<T> __syntheticArg0, int __seq0, global::System.String __arg0, int __seq1, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> __arg1)
        {
        __builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
        __builder.AddAttribute(__seq0, "Title", __arg0);
        __builder.AddAttribute(__seq1, "Property", __arg1);
        __builder.CloseComponent();
        }
        public static void CreatePropertyColumn_7<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, global::System.Collections.Generic.IEnumerable<T> __syntheticArg0, int __seq0, global::System.String __arg0, int __seq1, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> __arg1)
        {
        __builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
        __builder.AddAttribute(__seq0, "Title", __arg0);
        __builder.AddAttribute(__seq1, "Property", __arg1);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Mirrors _2, but sets StickyRight, which pins this column to the right edge instead.
        /// </summary>
        public static void CreatePropertyColumn_8<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, global::System.Collections.Generic.IEnumerable<T> __syntheticArg0, int __seq0, global::System.String __arg0, int __seq1, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> __arg1, int __seq2, global::System.Boolean __arg2)
        {
        __builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
        __builder.AddAttribute(__seq0, "Title", __arg0);
        __builder.AddAttribute(__seq1, "Property", __arg1);
        __builder.AddAttribute(__seq2, "StickyRight", __arg2);
        __builder.CloseComponent();
        }
    }
}
