/*
 * Renders a small fixed-position download button. On click it turns Data into Excel bytes through
 * ExportService and passes them to a browser script that saves the file under a name prefixed with
 * "CostStandards-".
 */
using CostStandards.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace CostStandards.Client.Shared
{
    public class CmpExportData<T> : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudFab>(0);
            builder.AddAttribute(1, "Style", "position:fixed; bottom:20px;right:20px");
            builder.AddAttribute(2, "Color", Color.Info);
            builder.AddAttribute(3, "StartIcon", Icons.Material.Filled.FileDownload);
            // ExportToExcel runs when the click fires, not at render time, so it always exports
            // the current Data. The lambda returns DownLoadFile's task, so the callback awaits the
            // download call.
            builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownLoadFile(ExportService.ExportToExcel<T>(Data, FileName))));
            builder.AddAttribute(5, "Size", Size.Small);
            builder.CloseComponent();
        }
    
    [Parameter]
    public List<T> Data { get; set; }

    private async Task DownLoadFile(byte[] bytes)
    {
        try
        {
            // The byte array travels in Base64String because JSON serializes byte[] as base64.
            // Spaces are stripped from the name, so "Audit Report" becomes
            // "CostStandards-AuditReport". Any exception from the script call is caught and
            // discarded, so the user sees no message.
            await JSRuntime.InvokeVoidAsync("downloadFromByteArrayPdf", new { Base64String = bytes, FileName = "CostStandards-" + FileName.Replace(" ", ""), MimeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" });
        }
        catch (Exception)
        {
        }
    }

    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Parameter] public string FileName { get; set; } = "";
    }
}
