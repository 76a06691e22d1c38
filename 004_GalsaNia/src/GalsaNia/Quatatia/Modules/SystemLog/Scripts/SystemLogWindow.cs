/*
 * Window that pages through system notifications with a fixed number of reusable row views.
 * Opening the window or changing page asks the log manager for a page. The rows, pager label and
 * buttons are filled only when SystemNotificationsReceivedMessage arrives.
 */
namespace GalsaNia.Quatatia.Modules.SystemLog.Scripts
{
    using GalsaNia.Core.Application;
    using GalsaNia.Quatatia.Modules.SystemLog.Messages;
    using GalsaNia.Quatatia.Modules.Tips.Scripts;
    using GalsaNia.Quatatia.Modules.Windows;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    class SystemLogWindow : BaseWindow
    {
        public Text PagerLabel;

        public Button PrevButton;
        public Button NextButton;
        public LayoutGroup EntryList;
        public ScrollRect ScrollView;
        public GameObject EntryPrefab;
        /// <summary>
        /// Page size. It also fixes how many row views are created.
        /// </summary>
        public int MaxRows;

        /// <summary>
        /// Zero-based page index. The label shows it plus one.
        /// </summary>
        int _currentPage = 0;
        int _maxPage = 0;

        ILogManager _logManager;

        LogEntryViewModel[] _entryViewModels;

		protected override void Init()
		{
            base.Init();
            // Subscribes before the first request so the answer to it is not missed.
            AddSubscribtionForCleanup(_bus.Subscribe<SystemNotificationsReceivedMessage>(OnNotificationsReceived));
            RefreshLog();
        }

		protected override void DeInit()
		{
            base.DeInit();
        }

		protected override void registerServices()
		{
            base.registerServices();
            _logManager = _serviceLocator.GetService<ILogManager>();
        }

        void RefreshLog()
        {
            // The offset is page times page size. For example, page 2 with 10 rows gives offset
            // 20.
            _logManager.RetrieveNotifications(MaxRows, _currentPage * MaxRows);           
        }
        
        void OnNotificationsReceived(SystemNotificationsReceivedMessage message)
        {         
            var entries = _logManager.GetEntries(MaxRows, _currentPage * MaxRows);
            CreateEntries(entries);                     
        }

        void CreateEntries(IEnumerable<ILogEntry> entries)
        {
            // Rows are created once, on the first fill, and reused on every later page.
            if (_entryViewModels == null)
            {
                _entryViewModels = new LogEntryViewModel[MaxRows];
                for (var i = 0; i < MaxRows;i++ )
                {                    
                    var obj = NGUITools.AddChild(EntryList.gameObject, EntryPrefab);                    
                    _entryViewModels[i] = obj.GetComponent<LogEntryViewModel>();
                    
                }                
            }            


            // Entries beyond MaxRows are not shown.
            int listLength = entries.Count();

            ILogEntry[] entryArray = entries.ToArray();

            for (var i = 0; i < MaxRows; i++)
            {
                if (i < listLength)
                {
                    _entryViewModels[i].Data = entryArray[i];
                }
                else 
                {
                    // Rows past the end of the list are given null, which hides them.
                    _entryViewModels[i].Data = null;
                }                                        
            }
          
            // Rounds up and never goes below 1. For example, 25 messages at 10 rows gives 3 pages,
            // and 0 messages gives 1.
            _maxPage = Math.Max((int)Math.Ceiling((double)_logManager.TotalMessages / (double)MaxRows), 1);

            PagerLabel.text = (_currentPage + 1) + "/" + _maxPage;

            // Next is disabled on the last page, and Previous on the first.
            if (_currentPage >= _maxPage - 1)
            {
                NextButton.interactable = false;
            }
            else
            {
                NextButton.interactable = true;
            }

            if (_currentPage <= 0)
            {
                PrevButton.interactable = false;
            }
            else
            {
                PrevButton.interactable = true;
            }
        }

        public void NextPage()
        {
            // Changes page only inside 0 to _maxPage-1. The new rows appear when the response
            // message arrives.
            if (_currentPage < _maxPage-1)
            {
                _currentPage += 1;
                RefreshLog();
            }
        }

        public void PrevPage()
        {
            if (_currentPage > 0)
            {
                _currentPage -= 1;
                RefreshLog();
            }
        }
                

        public void ShowTips()
        {
            // Opens the tip window as an overlay through the navigation message.
            _bus.Publish(new Navigate(this, typeof(TipWindow), NavigateAction.Show, WindowMode.ShowOverlay));
        }

        public void ShowAdvisor()
        {

        }
    }
}
