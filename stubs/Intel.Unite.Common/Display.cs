// Stand-in for the hub's SDK: the hub's displays and the views that a module places on them, with
// only the members that this module calls.
using System;
using System.Collections.Generic;
using Intel.Unite.Common.Display.Hub;

namespace Intel.Unite.Common.Display
{
    public class PhysicalDisplay
    {
        public Guid Id { get; set; }
    }

    public class DisplayView
    {
        public Guid Id { get; set; }
        public HubAllocationInfo HubAllocationInfo { get; set; }
    }

    public interface IDisplayManager
    {
        IEnumerable<PhysicalDisplay> AvailableDisplays { get; }

        /// <summary>
        /// Places the control that CreateContract handed out on a display; the callback tells
        /// whether it was placed and in which view.
        /// </summary>
        void AllocateUiInHubDisplayAsync(object contract, HubAllocationInfo allocationInfo, Action<HubAllocationResult> callback,
            object state, bool exclusive, bool topmost);

        void DeallocateUiFromHubDisplayAsync(DisplayView view, Action<HubAllocationResult> callback);

        IEnumerable<DisplayView> GetAllDisplayViews(HubDisplayViewType viewType);

        void HideHubScreen(Guid displayId, bool showBackground);

        void ShowHubScreen(Guid displayId);

        void CloseMenu(Guid displayId);

        bool TryShowToastMessage(string text, int duration);
    }
}

namespace Intel.Unite.Common.Display.Hub
{
    public enum HubDisplayViewType
    {
        Icons,
        Indicator
    }

    public class HubAllocationInfo
    {
        public PhysicalDisplay PhysicalDisplay { get; set; }
        public Guid ModuleOwnerId { get; set; }
        public HubDisplayViewType ViewType { get; set; }
        public string FriendlyName { get; set; }
        public object Tag { get; set; }
    }

    public class HubAllocationResult
    {
        public bool Success { get; set; }
        public DisplayView AllocatedView { get; set; }
    }
}
