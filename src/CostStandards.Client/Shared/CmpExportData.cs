#pragma warning disable 1591

namespace CostStandards.Client.Shared
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Components;
using CostStandards.Client;
using CostStandards.Client.Shared;
using CostStandards.Client.Shared.AuditList;
using CostStandards.Client.Services;
using CostStandards.Client.StateManagement;
using Microsoft.JSInterop;
using MudBlazor;
using Newtonsoft.Json;
    public class CmpExportData<T> : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::MudBlazor.MudFab>(0);
            __builder.AddAttribute(1, "Style", "position:fixed; bottom:20px;right:20px");
            __builder.AddAttribute(2, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Info));
            __builder.AddAttribute(3, "StartIcon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(Icons.Material.Filled.FileDownload));
            __builder.AddAttribute(4, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                                                                                                       () => DownLoadFile(ExportService.ExportToExcel<T>(Data, FileName))
            )));
            __builder.AddAttribute(5, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Small));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
    
    [Parameter]
    public List<T> Data { get; set; }

    private async Task DownLoadFile(byte[] bytes)
    {
        try
        {
            await JSRuntime.InvokeVoidAsync("downloadFromByteArrayPdf", new { Base64String = bytes, FileName = "CostStandards-" + FileName.Replace(" ", ""), MimeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" });
        }
        catch (Exception ex)
        {
            string error = ex.Message.ToString();
        }
    }

    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Parameter] public string FileName { get; set; } = "";
    }
}
#pragma warning restore 1591
