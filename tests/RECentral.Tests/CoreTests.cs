using System;
using System.Collections.Generic;
using Xunit;

namespace RECentral.Tests
{
    public class CoreTests
    {
        [Fact]
        public void PostedEventReachesRegisteredHandlersUntilUnregistered()
        {
            CEventManager manager = new CEventManager();
            List<EventArgs> received = new List<EventArgs>();
            EventHandler handler = (sender, e) => received.Add(e);
            RecordInfoArgs args = new RecordInfoArgs { TS = TimeSpan.FromSeconds(90) };

            manager.RegEvent(AP_EVENT_ID.RECORD_INFO, handler);
            manager.PostEvent(AP_EVENT_ID.RECORD_INFO, args);
            manager.PostEvent(AP_EVENT_ID.SNAPSHOT_FLASH, args);
            manager.UnRegEvent(AP_EVENT_ID.RECORD_INFO, handler);
            manager.PostEvent(AP_EVENT_ID.RECORD_INFO, args);

            Assert.Equal(new EventArgs[] { args }, received);
        }

        [Fact]
        public void UiModeChangeRemembersTheModeBeforeIt()
        {
            CEventManager manager = new CEventManager();
            UI_MODE shown = UI_MODE.NONE;
            manager.OnUiModeChanged += (sender, e) => shown = e.Mode;

            manager.FireUiModeChangedEvent(this, new UiModeChangedEventArgs { Mode = UI_MODE.SIMPLE });
            manager.FireUiModeChangedEvent(this, new UiModeChangedEventArgs { Mode = UI_MODE.FULLSCREEN });

            Assert.Equal(UI_MODE.FULLSCREEN, shown);
            Assert.Equal(UI_MODE.SIMPLE, manager.PreviousUiMode);
        }
    }
}
