/*
 * Slot kinds with undefined at -1, so st_for_shipment is 0 and later members count up from there.
 */
namespace DradeZa.Old {
    public enum SlotType {
        undefined = -1,
        st_for_shipment,
        st_primary_income,
        st_outdoor,
        st_first_floor,
        st_second_floor,
        st_prepared_to_shipment,
        st_bucket
    }
}
