/*
 * Operation codes whose values count up implicitly from ERROR at 0, so inserting or reordering a
 * member shifts the number of every later member.
 */
namespace DradeZa.Old {
    public enum Operation {
        ERROR,
        EXIT,
        Settings,
        PRINT_LABEL,
        LOGIN,
        TASK_LIST,
        TASK_BY_NUMBER,

        /// <summary>
        /// Blank lines split the members into prefix groups but do not affect numbering, so
        /// EW_TASK_LIST continues straight on at 7.
        /// </summary>
        EW_TASK_LIST,
        EW_SLOT,
        EW_OFFERING_CODE,
        EW_ADD_OFFERING_TO_SLOT,
        EW_EXECUTE,
        EW_PREVIEW_OFFERING,
        EW_OFFERING_CODE_WITH_ADD,
        OFFERING_BARCODES,
        SAVE_OFFERING_BARCODES,

        INFO,
        ACCOUNTING,
        I_SLOT,
        S_PREVIEW_OFFERING,
        S_TO_SLOT,
        PRIMARY_INCOME_SLOT,
        SHIP,
        S_OFFERING_CODE_WITH_ADD,

        S_GET_CUSTOMER_SLOT,
        S_GET_FROM_AND_TO_SLOTS,

        I_OFFERING,

        P_TASK_LIST,
        P_BUCKET_SLOT,
        P_FROM_SLOT,
        P_PREVIEW_OFFERING,
        P_OFFERING_CODE_WITH_ADD,
        P_QUEUE_ITEM,

        P_CONFIRM_SLOT,
        P_CONFIRM_OFFERING,

        P_MOVE_OFFERING_TO_SLOT,
        P_CHECK_TASK,
        P_MOVE_TO_CUSTOMER_SLOT,

        M_BUCKET_SLOT,
        M_SOURCE_SLOT_OR_OFFERING
    }
}
