/*
 * Reply shape for detail searches plus the detail row that DistributionHandler returns, caches and
 * relays on pushes. BondRetailDetail mixes plain auto-properties with properties that raise
 * PropertyChanged through OnPropertyChanged, so only the latter refresh bound views when set.
 * retailStatus turns the status code into display text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FENRARA.Common.Handler.Distribution.Model
{
    public class BondRetailDetailResponse
    {
        public string code;
        public List<BondRetailDetail> data;
    }

    public class BondRetailDetail : INotifyPropertyChanged
    {
        /// <summary>
        /// id through winningAmountVlu are plain auto-properties: setting them raises no
        /// PropertyChanged, so a bound view keeps the old value until it reads the item again.
        /// </summary>
        public int id { get; set; }

        public int bondId { get; set; }

        public string tenderInstitution { get; set; }
        public string tenderDealer { get; set; }

        public decimal tenderYield { get; set; }

        public decimal tenderAmount { get; set; }

        public DateTime tenderTime { get; set; }
        public string status { get; set; }

        public decimal winningYield { get; set; }

        public decimal winningPrice { get; set; }

        public decimal winningAmount { get; set; }

        public DateTime updateTime { get; set; }

        public int bondRetailInfoId { get; set; }

        public string tenderYieldVlu { get; set; }
        public string tenderAmountVlu { get; set; }
        public string winningAmountVlu { get; set; }

		/// <summary>
		/// The flag properties isUpdate, isAdd and isSelect notify on every set, even when the
		/// value is unchanged.
		/// </summary>
		private bool _isUpdate;
        public bool isUpdate
        {
            get { return _isUpdate; }
            set { _isUpdate = value; OnPropertyChanged("isUpdate"); }
        }

		
		 private bool _isAdd;
        public bool isAdd
        {
            get { return _isAdd; }
            set { _isAdd = value; OnPropertyChanged("isAdd"); }
        }

		
		
		
		

		/// <summary>
		/// Issue fields carried on the detail row; each setter notifies under its own property
		/// name.
		/// </summary>
		private string _bondShortName;
        public string bondShortName
        {
            get { return _bondShortName; }
            set { _bondShortName = value; OnPropertyChanged("bondShortName"); }
        }
		
		
		private string _issueStartDate;
        public string issueStartDate
        {
            get { return _issueStartDate; }
            set { _issueStartDate = value; OnPropertyChanged("issueStartDate"); }
        }
		
		
		private string _issueEndDate;
        public string issueEndDate
        {
            get { return _issueEndDate; }
            set { _issueEndDate = value; OnPropertyChanged("issueEndDate"); }
        }
		
		
		private decimal _issueAmount;
        public decimal issueAmount
        {
            get { return _issueAmount; }
            set { _issueAmount = value; OnPropertyChanged("issueAmount"); }
        }
		
		
		private string _bondRating;
        public string bondRating
        {
            get { return _bondRating; }
            set { _bondRating = value; OnPropertyChanged("bondRating"); }
        }
		
				
		
		private string _issuerType;
        public string issuerType
        {
            get { return _issuerType; }
            set { _issuerType = value; OnPropertyChanged("issuerType"); }
        }
		
			
		private string _bondIssuer;
        public string bondIssuer
        {
            get { return _bondIssuer; }
            set { _bondIssuer = value; OnPropertyChanged("bondIssuer"); }
        }
		
					
		private string _cuponType;
        public string cuponType
        {
            get { return _cuponType; }
            set { _cuponType = value; OnPropertyChanged("cuponType"); }
        }
		
					
		
		private string _issueTerm;
        public string issueTerm
        {
            get { return _issueTerm; }
            set { _issueTerm = value; OnPropertyChanged("issueTerm"); }
        }
		
		
		/// <summary>
		/// Derived display text with no stored value. A status of "C" gives 已确认 (confirmed), "I"
		/// gives 忽略 (ignored), and any other value, null included, gives 待处理 (pending). Setting
		/// status raises no notification for retailStatus.
		/// </summary>
		public string retailStatus
        {
            get
			{
				if(this.status=="C")
				{
					return  "已确认";
				}
				if(this.status=="I")
				{
					return "忽略";
				}
				return "待处理";
			}
        }
		
		public string primaryDealers { get; set; }

        public string market { get; set; }
		
		private bool _isSelect;
        public bool isSelect
        {
            get { return _isSelect; }
            set { _isSelect = value; OnPropertyChanged("isSelect"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string winningDate { get; set; }

        /// <summary>
        /// Does nothing when no handler is attached; otherwise it raises PropertyChanged with the
        /// given name, which must match the property name exactly for a WPF binding to pick it up.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
