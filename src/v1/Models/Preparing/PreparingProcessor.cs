/*
 * Drives one preparing task through the "Preparing/..." server routes. It keeps the current task,
 * bucket slot, source slot, queued offering and offering code as shared state, and later calls
 * read that state for their URL parameters. Each property setter raises its matching event, and
 * some setters start further work: loading an active task starts the scanner and requests the
 * bucket slot, and a bucket slot that arrives while the task is in work pulls an offering from the
 * queue. Load a task first with GetTaskByID or GetTaskByNumber, because most other requests return
 * null or do nothing without StoreTask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Json;
namespace DradeZa.v1.Models.Preparing
{
    public class PreparingProcessor : BaseProcessor
    {
        #region EventHandlers
        /// <summary>
        /// There is one delegate per event below. Each event is raised synchronously from its
        /// property setter, before any follow-up request that the setter starts.
        /// </summary>
        public delegate void OnStoreTaskChangedEventHandler(PreparingTask storeTask);
        public delegate void OnTaskStatusChangedEventHandler(TaskStatus taskStatus);
        public delegate void OnBucketSlotChangedEventHandler(BucketSlot bucketSlot);
        public delegate void OnOnSourceSlotChangedEventHandler(BaseSlot sourceSlot);
        public delegate void OnOfferingChangedEventHandler(QueueOffering offering);
        public delegate void OnOfferingUpdatedEventHandler(QueueOffering offering);
        public delegate void OnOfferingCodeChangedEventHandler(OfferingCode offeringCode);
        #endregion

        private string _description;

        /// <summary>
        /// These backing fields are written only through their properties, so replacing any of them
        /// raises an event. Quantity updates made in place on the current offering do not replace
        /// it and so raise no change event.
        /// </summary>
        private PreparingTask _storeTask;

        private BucketSlot _bucketSlot;

        private BaseSlot _sourceSlot;

        private QueueOffering _offering;

        private OfferingCode _offeringCode;


        public event OnStoreTaskChangedEventHandler OnStoreTaskChanged;
        public event OnTaskStatusChangedEventHandler OnTaskStatusChanged;
        public event OnBucketSlotChangedEventHandler OnBucketSlotChanged;
        public event OnOnSourceSlotChangedEventHandler OnSourceSlotChanged;
        public event OnOfferingChangedEventHandler OnOfferingChanged;
        public event OnOfferingUpdatedEventHandler OnOfferingUpdated;
        public event OnOfferingCodeChangedEventHandler OnOfferingCodeChanged;


        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public PreparingTask StoreTask
        {
            get
            {
                return _storeTask;
            }
            set
            {
                _storeTask = value;
                StoreTaskChanged(_storeTask);
            }
        }

        /// <summary>
        /// Reads and writes the status on StoreTask itself. With no task loaded, it reports
        /// sts_Undefined and ignores assignments.
        /// </summary>
        public TaskStatus TaskStatus
        {
            get
            {
                if (StoreTask != null)
                {
                    return StoreTask.Status;
                }
                return TaskStatus.sts_Undefined;
            }
            set
            {
                if (StoreTask != null)
                {
                    StoreTask.Status = value;
                    // Raises OnTaskStatusChanged even when the value has not changed.
                    // UpdateTaskStatus is the path that filters out repeated values.
                    TaskStatusChanged(StoreTask.Status);
                }
            }
        }

        public BucketSlot BucketSlot
        {
            get
            {
                return _bucketSlot;
            }
            set
            {
                _bucketSlot = value;
                BucketSlotChanged(_bucketSlot);
            }
        }

        public BaseSlot SourceSlot
        {
            get
            {
                return _sourceSlot;
            }
            set
            {
                _sourceSlot = value;
                SourceSlotChanged(_sourceSlot);
            }
        }

        public QueueOffering Offering
        {
            get
            {
                return _offering;
            }
            set
            {
                _offering = value;
                OfferingChanged(_offering);
            }
        }

        public OfferingCode OfferingCode
        {
            get
            {
                return _offeringCode;
            }
            set
            {
                _offeringCode = value;
                OfferingCodeChanged(_offeringCode);
            }
        }

        /// <summary>
        /// Quantity still to prepare for the current offering: InTask minus OnBucketSlot minus
        /// PreparedQuantity. For example, 10 in the task, 3 on the bucket slot and 2 prepared gives
        /// 5. With no offering it is 0.
        /// </summary>
        public decimal NeedQuantity
        {
            get
            {
                if (Offering == null)
                {
                    return 0;
                }
                else
                {
                    return (decimal)(Offering.InTask - Offering.OnBucketSlot - Offering.PreparedQuantity);
                }
            }
        }



        private void OfferingCodeChanged(OfferingCode offeringCode)
        {
            if (OnOfferingCodeChanged != null) OnOfferingCodeChanged.Invoke(offeringCode);
        }

        /// <summary>
        /// Handlers see the new task before the scanner call or the slot request runs. In-plan,
        /// in-work, pause, prepared and part-done tasks start the scanner and request the bucket
        /// slot. A done task only requests the slot. Closed and undefined tasks do nothing, and a
        /// null task just starts the scanner.
        /// </summary>
        private void StoreTaskChanged(PreparingTask storeTask)
        {
            if (OnStoreTaskChanged != null) OnStoreTaskChanged.Invoke(storeTask);
            if (storeTask != null)
            {
                switch (storeTask.Status)
                {
                    case TaskStatus.sts_InPlan:
                    case TaskStatus.sts_InWork:
                    case TaskStatus.sts_Pause:
                    case TaskStatus.sts_Prepared:
                    case TaskStatus.sts_PartDone:
                        Scanner.StartScan();
                        // The barcode sent here is Guid.Empty's string. GetBucketSlot sets
                        // BucketSlot, whose setter can call GetOfferingFromQueue, so loading an
                        // in-work task fetches the task, the slot and the offering in one chain.
                        GetBucketSlot(Guid.Empty.ToString());
                        break;
                    case TaskStatus.sts_Done:
                        GetBucketSlot(Guid.Empty.ToString());
                        break;
                    case TaskStatus.sts_Closed:
                        break;
                }
            }
            else
            {
                Scanner.StartScan();
            }
        }

        /// <summary>
        /// Unlike StoreTaskChanged, a status change only starts scanning for active statuses and
        /// never requests the bucket slot again.
        /// </summary>
        private void TaskStatusChanged(TaskStatus taskStatus)
        {
            if (OnTaskStatusChanged != null) OnTaskStatusChanged.Invoke(taskStatus);
            switch (taskStatus)
            {
                case TaskStatus.sts_InPlan:
                case TaskStatus.sts_InWork:
                case TaskStatus.sts_Prepared:
                case TaskStatus.sts_Pause:
                case TaskStatus.sts_PartDone:
                    Scanner.StartScan();
                    break;
                default:
                    break;
            }
        }

        private void BucketSlotChanged(BucketSlot bucketSlot)
        {
            if (OnBucketSlotChanged != null) OnBucketSlotChanged.Invoke(bucketSlot);
            // Pulls the current offering (isNext false) only when the task is in work and a
            // non-null slot has arrived. Otherwise Offering stays as it was.
            if (TaskStatus == TaskStatus.sts_InWork && bucketSlot != null) {
                GetOfferingFromQueue();
            }
        }

        private void SourceSlotChanged(BaseSlot sourceSlot)
        {
            if (OnSourceSlotChanged != null) OnSourceSlotChanged.Invoke(sourceSlot);
        }

        private void OfferingChanged(QueueOffering offering)
        {
            if (OnOfferingChanged != null) OnOfferingChanged.Invoke(offering);
        }

        /// <summary>
        /// An empty id returns null without touching StoreTask. Otherwise the fetched task replaces
        /// StoreTask even when it is null, and a null task takes the null branch of
        /// StoreTaskChanged.
        /// </summary>
        public PreparingTask GetTaskByID(string id)
        {
            if (String.IsNullOrEmpty(id)) return null;
            UrlBuilder url = new UrlBuilder("Preparing/GetTaskByID");
            url.Append("id", id);
            this.StoreTask = DataFetcher.Get<PreparingTask>(url.ToString());
            return StoreTask;
        }

        /// <summary>
        /// Follows the same flow as GetTaskByID, but looks the task up by its number.
        /// </summary>
        public PreparingTask GetTaskByNumber(string number)
        {
            if (String.IsNullOrEmpty(number)) return null;
            UrlBuilder url = new UrlBuilder("Preparing/GetTaskByNumber");
            url.Append("number", number);
            this.StoreTask = DataFetcher.Get<PreparingTask>(url.ToString());
            return StoreTask;
        }


        public List<PreparingTask> GetTasksList(int page)
        {
            UrlBuilder url = new UrlBuilder("Preparing/GetTasksList");
            url.Append("page", page);
            List<PreparingTask> tasksList = DataFetcher.Get<List<PreparingTask>>(url.ToString());
            // Null and empty responses both become a new empty list, so callers never receive null
            // here.
            if (tasksList == null || tasksList.Count == 0) return new List<PreparingTask>();
            return tasksList;
        }

        public BucketSlot GetBucketSlot(string slotCode)
        {
            if (StoreTask == null) return null;
            UrlBuilder url = new UrlBuilder($"Preparing/{StoreTask.ID}/GetBucketSlot");
            url.Append("barcode", slotCode);
            // Unlike the other lookups, this one uses Post. A null response still replaces
            // BucketSlot and raises its event.
            this.BucketSlot = DataFetcher.Post<BucketSlot>(url.ToString());
            return this.BucketSlot;
        }

        public QueueOffering GetOfferingFromQueue()
        {
            return GetOfferingFromQueue(false);
        }

        public QueueOffering GetOfferingFromQueue(bool isNext)
        {
            if (StoreTask == null) return null;
            UrlBuilder url = new UrlBuilder($"Preparing/{StoreTask.ID}/GetOfferingFromQueue");
            // isNext goes straight to the server. The parameterless overload asks for the current
            // offering by passing false.
            url.Append("isNext", isNext);
            this.Offering = DataFetcher.Get<QueueOffering>(url.ToString());
            return this.Offering;
        }

        public BaseSlot GetSourceSlot(string slotCode)
        {
            if (StoreTask == null) return null;
            UrlBuilder url = new UrlBuilder($"Preparing/{StoreTask.ID}/GetSourceSlot");
            url.Append("barcode", slotCode);
            // The returned slot replaces SourceSlot even when it is null. Nothing in this class
            // starts a further request from it.
            this.SourceSlot = DataFetcher.Get<BaseSlot>(url.ToString());
            return this.SourceSlot;
        }

        public OfferingCode GetOfferingCode(string offeringCode)
        {
            // Needs a current offering, because its ID is sent along with the scanned barcode. The
            // result replaces OfferingCode even when it is null.
            if (StoreTask == null || Offering==null) return null;
            UrlBuilder url = new UrlBuilder($"Preparing/{StoreTask.ID}/GetOfferingCode");
            url.Append("offeringID", Offering.ID);
            url.Append("barcode", offeringCode);
            this.OfferingCode = DataFetcher.Get<OfferingCode>(url.ToString());
            return OfferingCode;
        }

        public void GetOfferingWithAddToBucketSlot(string barcode)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public List<QueueOffering> GetOfferingsList(int page)
        {
            try
            {
                // Returns null both when no task is loaded and when the request throws, so callers
                // cannot tell the two cases apart. The list is not stored in any field.
                if (StoreTask == null) return null;
                UrlBuilder url = new UrlBuilder($"Preparing/{StoreTask.ID}/GetOfferingsList");
                url.Append("page", page);
                return DataFetcher.Get<List<QueueOffering>>(url.ToString());
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public QueueOffering MoveOfferingBetweenSlots(OfferingPostData offering)
        {
            try
            {
                // Refuses the move unless the task, both slots, the offering and the scanned code
                // are all set and the offering quantity does not equal 0d. In that case it returns
                // null and leaves state unchanged.
                if (StoreTask == null || SourceSlot == null || BucketSlot == null || Offering == null || OfferingCode==null || Offering.Quantity.Equals(0d))
                {
                    return null;
                }
                UrlBuilder url = new UrlBuilder($"Preparing/{StoreTask.ID}/MoveOfferingBetweenSlots");
                url.Append("sourceSlotID", this.SourceSlot.ID);
                url.Append("destinationSlotID", this.BucketSlot.ID);
                // The source and bucket slot IDs go in the URL. The posted body is the serialized
                // OfferingPostData argument, not the current Offering.
                var tmp = DataFetcher.Post<QueueOffering>(url.ToString(), Converter.Serialize(offering));
                
                // A response for the same offering and source slot is merged into the existing
                // Offering object. Only the three quantity fields are copied, OnOfferingUpdated
                // fires instead of OnOfferingChanged, and OfferingCode is cleared, so the next
                // move needs a new code scan.
                if (tmp != null && tmp.SourceSlot != null && tmp.ID.Equals(Offering.ID) && tmp.SourceSlot.ID.Equals(SourceSlot.ID))
                {
                    Offering.OnBucketSlot = tmp.OnBucketSlot;
                    Offering.OnSourceSlot = tmp.OnSourceSlot;
                    Offering.PreparedQuantity = tmp.PreparedQuantity;
                    if (OnOfferingUpdated != null) OnOfferingUpdated.Invoke(Offering);
                    OfferingCode = null;
                }
                else
                {
                    // Any other response, including null or a different offering, replaces
                    // Offering through its setter. A null response also clears SourceSlot, so
                    // another move needs GetSourceSlot first.
                    this.Offering = tmp;
                    if (Offering == null)
                    {
                        this.SourceSlot = null;
                    }

                    OfferingCode = null;
                }
                return this.Offering;
            }
            catch (Exception e)
            {
                // An exception returns null, but fields already changed before the throw stay
                // changed.
                return null;
            }
        }

        public QueueOffering GetOfferingByID(string offringId)
        {
            try
            {
                if (StoreTask == null) return null;
                UrlBuilder url = new UrlBuilder($"Preparing/{StoreTask.ID}/GetOfferingByID");
                url.Append("offringId", offringId);
                var tmp = DataFetcher.Get<QueueOffering>(url.ToString());
                if(tmp != null)
                {
                    // Uses the same merge rule as MoveOfferingBetweenSlots. A null response,
                    // however, leaves all state as it is and still returns the current Offering,
                    // and the replace branch keeps OfferingCode.
                    if (Offering != null && SourceSlot != null && tmp.SourceSlot != null && tmp.ID.Equals(Offering.ID) && tmp.SourceSlot.ID.Equals(SourceSlot.ID))
                    {
                        Offering.OnBucketSlot = tmp.OnBucketSlot;
                        Offering.OnSourceSlot = tmp.OnSourceSlot;
                        Offering.PreparedQuantity = tmp.PreparedQuantity;
                        if (OnOfferingUpdated != null) OnOfferingUpdated.Invoke(Offering);
                        OfferingCode = null;
                    }
                    else
                    {
                        Offering = tmp;
                    }
                }
                return Offering;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public string GetRecentCustomerSlots()
        {
            try
            {
                if (StoreTask == null) return "";
                UrlBuilder url = new UrlBuilder($"Preparing/{StoreTask.ID}/GetRecentCustomerSlots");
                string[] res = DataFetcher.Get<string[]>(url.ToString());
                // Joins the slot codes with a comma and a space; for example, A1 and B2 become
                // "A1, B2". No task, no codes or an exception all give an empty string.
                if (res != null && res.Length > 0) return string.Join(", ", res);
                return "";
            }
            catch (Exception e)
            {
                return "";
            }
        }

        public void MoveOfferingsToCustomerSlot(string customerSlotCode)
        {
            try
            {
                if (StoreTask == null) return;
                UrlBuilder url = new UrlBuilder($"Preparing/{StoreTask.ID}/MoveOfferingsToCustomerSlot");

                // Reads BucketSlot.ID, so the bucket slot must already be set. Any exception is
                // caught and dropped, no local state is updated, and the caller gets no sign of
                // the outcome.
                url.Append("sourceSlotID", this.BucketSlot.ID);
                url.Append("customerSlotCode", customerSlotCode);
                DataFetcher.Post(url.ToString());

            }
            catch (Exception e)
            {
            }
        }

        public void UpdateTaskStatus(TaskStatus taskStatus)
        {
            if (StoreTask == null) return;
            // Skips a missing task, sts_Undefined and a status equal to the current one, so
            // OnTaskStatusChanged fires only on a real change. The new status is set on the local
            // task only; this method sends no request.
            if (taskStatus == TaskStatus.sts_Undefined) return;
            if (StoreTask.Status == taskStatus) return;
            TaskStatus = taskStatus;
        }
    }
}
