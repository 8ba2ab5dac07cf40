/*
 * Plain result and account holders with empty-string defaults. RepData carries a message and three
 * flags that all start false. Its resultData starts as a boxed false rather than null, so it is
 * never null unless null is assigned.
 */
namespace SnsPro.Models {
    public class RepData {
        public string Msg { get; set; } = string.Empty;
        public bool IsLogout { get; set; } = false;
        public bool IsExcept { get; set; } = false;
        public bool Abort { get; set; } = false;
        public object resultData { get; set; } = false;
    }

    public class MyInfo {
        public string MEMCODE { get; set; } = string.Empty;
        public string UNIQCODE { get; set; } = string.Empty;
        public string expire_datetime { get; set; } = string.Empty;
        public string start_datetime { get; set; } = string.Empty;
        public string period { get; set; } = string.Empty;
    }

    public class BankInformation {
        public string account_holder { get; set; } = string.Empty;
        public string account_number { get; set; } = string.Empty;
        public string bank_name { get; set; } = string.Empty;
        public string qr { get; set; } = string.Empty;
    }
}
