/*
 * Builds the root component tree. Authentication state cascades over everything, and LoadingScreen
 * wraps the router, so no page renders until LoadingScreen finishes its load step. The router then
 * shows either the matched page or a not-found view. Matched pages go through AuthorizeRouteView
 * with MainLayout as the default layout. A failed authorization check leads either to a login
 * redirect or to an error alert.
 */
using CostStandards.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CostStandards.Client
{
    public class App : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This is the outermost component so that the Task<AuthenticationState> it cascades
            // reaches both LoadingScreen's cascading parameter and AuthorizeRouteView further
            // down.
            builder.OpenComponent<CascadingAuthenticationState>(0);
            // The sequence numbers are fixed literals tied to each position in the tree. Blazor's
            // diff matches frames by them, so they must stay constant and increasing when the tree
            // is edited.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(authenticationState => {
                authenticationState.OpenComponent<LoadingScreen>(2);
                authenticationState.AddAttribute(3, "ChildContent", (RenderFragment)(loadingScreen => {
                    loadingScreen.OpenComponent<Router>(4);
                    loadingScreen.AddAttribute(5, "AppAssembly", typeof(App).Assembly);
                    loadingScreen.AddAttribute(6, "Found", (RenderFragment<RouteData>)((routeData) => (found) => {
                        found.OpenComponent<AuthorizeRouteView>(7);
                        found.AddAttribute(8, "RouteData", routeData);
                        found.AddAttribute(9, "DefaultLayout", typeof(MainLayout));
                        found.AddAttribute(10, "NotAuthorized", (RenderFragment<AuthenticationState>)((context) => (notAuthorized) => {
                            // The null-conditional chain yields null when context, User or
                            // Identity is missing, and null == false is false. So only a user
                            // known to be signed out is redirected. A signed-in user who lacks
                            // rights, or a case with no identity at all, gets the alert instead.
                            if (context?.User?.Identity?.IsAuthenticated == false)
                            {
                                notAuthorized.OpenComponent<RedirectToLogin>(11);
                                notAuthorized.CloseComponent();
                            }
                            else
                            {
                                notAuthorized.OpenComponent<MudAlert>(12);
                                notAuthorized.AddAttribute(13, "Elevation", 1);
                                notAuthorized.AddAttribute(14, "ContentAlignment", HorizontalAlignment.Center);
                                notAuthorized.AddAttribute(15, "Severity", Severity.Error);
                                notAuthorized.AddAttribute(16, "ChildContent", (RenderFragment)((alert) => {
                                    alert.AddContent(17, "You are not authorized to access this resource");
                                }
                                ));
                                notAuthorized.CloseComponent();
                            }
                        }
                        ));
                        found.CloseComponent();
                    }
                    ));
                    // Unmatched routes have no route data to carry a layout, so LayoutView
                    // supplies MainLayout explicitly around the NotFound component, and PageTitle
                    // sets the browser title.
                    loadingScreen.AddAttribute(18, "NotFound", (RenderFragment)((notFound) => {
                        notFound.OpenComponent<PageTitle>(19);
                        notFound.AddAttribute(20, "ChildContent", (RenderFragment)((title) => {
                            title.AddContent(21, "Not found");
                        }
                        ));
                        notFound.CloseComponent();
                        notFound.AddMarkupContent(22, "\r\n                ");
                        notFound.OpenComponent<LayoutView>(23);
                        notFound.AddAttribute(24, "Layout", typeof(MainLayout));
                        notFound.AddAttribute(25, "ChildContent", (RenderFragment)((layout) => {
                            layout.OpenComponent<NotFound>(26);
                            layout.CloseComponent();
                        }
                        ));
                        notFound.CloseComponent();
                    }
                    ));
                    loadingScreen.CloseComponent();
                }
                ));
                authenticationState.CloseComponent();
            }
            ));
            builder.CloseComponent();
        }
    }
}
