/*
 * Adapter around another INavigation in which only the non-modal push changes behaviour: it is
 * handed to a caller-supplied action instead of the wrapped navigation. Pops, modal pushes, page
 * insertion or removal and the stack lists all pass straight through to the wrapped instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App
{
    /// <summary>
    /// INavigation handed to the side menu: pages pushed on it are shown as RootPage's Detail
    /// (through the launch action); everything else goes to the wrapped navigation.
    /// </summary>
    public class NavigationService : INavigation
    {
        readonly INavigation _inner;
        /// <summary>
        /// Receives the page and the animated flag; it is called synchronously from PushAsync.
        /// </summary>
        readonly Action<Page, bool> _launchInDetail;

        public NavigationService(INavigation inner, Action<Page, bool> launchInDetail)
        {
            _inner = inner;
            _launchInDetail = launchInDetail;
        }

        /// <summary>
        /// The returned task completes after the action has run on the UI thread.
        /// </summary>
        public static Task BeginInvokeOnMainThreadAsync(Action action)
        {
            return Device.InvokeOnMainThreadAsync(action);
        }

        public IReadOnlyList<Page> NavigationStack => _inner.NavigationStack;

        public IReadOnlyList<Page> ModalStack => _inner.ModalStack;

        public void InsertPageBefore(Page page, Page before) => _inner.InsertPageBefore(page, before);

        public Task<Page> PopAsync() => _inner.PopAsync();

        public Task<Page> PopAsync(bool animated) => _inner.PopAsync(animated);

        public Task<Page> PopModalAsync() => _inner.PopModalAsync();

        public Task<Page> PopModalAsync(bool animated) => _inner.PopModalAsync(animated);

        public Task PopToRootAsync() => _inner.PopToRootAsync();

        public Task PopToRootAsync(bool animated) => _inner.PopToRootAsync(animated);

        /// <summary>
        /// The one-argument push always asks for an animated transition.
        /// </summary>
        public Task PushAsync(Page page) => PushAsync(page, true);

        public Task PushAsync(Page page, bool animated)
        {
            // The returned task is already complete, so awaiting PushAsync does not wait for
            // anything the launch action starts.
            _launchInDetail(page, animated);
            return Task.CompletedTask;
        }

        public Task PushModalAsync(Page page) => _inner.PushModalAsync(page);

        public Task PushModalAsync(Page page, bool animated) => _inner.PushModalAsync(page, animated);

        public void RemovePage(Page page) => _inner.RemovePage(page);
    }
}
