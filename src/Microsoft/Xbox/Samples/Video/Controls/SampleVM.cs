/*
 * A view model whose TestObjects list starts null. Two seconds after construction it is filled
 * with eight TestObject instances and a change notification is raised.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using Microsoft.Xbox.Samples.Video.Common.Helpers;


namespace Microsoft.Xbox.Samples.Video.Controls
{
    public class SampleVM : ViewModelBase
    {
        /// <summary>
        /// Stays null until the timer callback fires, so bindings see no items at first.
        /// </summary>
        List<TestObject> testObjects;

        public SampleVM()
        {
            // Waiting a few seconds before displaying the dynamic data
            DispatcherTimerHelper.On(TimeSpan.FromSeconds(2), () =>
            {
                TestObjects = new List<TestObject>
                {
                   new TestObject(), 
                   new TestObject(), 
                   new TestObject(), 
                   new TestObject(),
                   new TestObject(),
                   new TestObject(),
                   new TestObject(),
                   new TestObject(),
                };
            });
        }
        
        public List<TestObject> TestObjects
        {
            get
            {
                return this.testObjects;
            }
            set
            {
                // Any assignment, even the same list, raises the notification. Adding to the
                // existing list would not raise it.
                this.testObjects = value;
                this.RaisePropertyChanged("TestObjects");
            }
        }
    }
}
