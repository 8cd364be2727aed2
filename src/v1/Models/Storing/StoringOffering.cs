using System;
using System.Collections.Generic;

namespace DradeZa.v1.Models.Storing
{
    /// <summary>
    /// One line of a storing task with quantities split by where the goods are.
    /// </summary>
    public class StoringOffering
    {
        public string ID;
        public string Index;
        public string Name;
        public OfferingCode Barcode;
        /// <summary>
        /// Barcodes starts null until filled, unlike the string fields of the receiving models,
        /// which start empty.
        /// </summary>
        public List<OfferingCode> Barcodes;

        // Кол-во всего  
        public double Quantity;
        // Кол-во в других инд. комплектах
        public double Available;
        // Кол-во в других заданиях
        public double Reserved;

        /// <summary>
        /// Amount counted in this task.
        /// </summary>
        public double InTask;
        public double OnPrimarySlot;
        // На сборноей ячейке
        public double OnBucketSlot;
        // На ячейках сборки
        public double OnRegularSlot;
       
        // Коды адресов хранения
        public string[] StoredSlots;
    }
}
