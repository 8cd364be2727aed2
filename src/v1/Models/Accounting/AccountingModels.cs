namespace DradeZa.v1.Models.Accounting
{
  using System.Collections.Generic;

  /// _ <summary> Задание _ </summary>
  public class AccountingTask
  {
    /// _ <summary> Идентификатор записи задания _ </summary>
    public string ID;
    /// _ <summary> № задания _ </summary>
    public string Number = string.Empty;
    /// _ <summary> Тип задания _ </summary>
    public TaskType Type = TaskType.stt_Accounting;
    /// _ <summary> Статус _ </summary>
    public TaskStatus Status;
    /// _ <summary> Номер документа для проведения сверки _ </summary>
    public string InvoiceNumber;
  }
  /// _ <summary> Товар _ </summary>
  public class AccountingOffering
  {
    /// _ <summary> Идентификатор записи товара _ </summary>
    public string ID;
    /// _ <summary> Код товара _ </summary>
    public string Index = string.Empty;
    /// _ <summary> Наименование товара _ </summary>
    public string Name = string.Empty;
    /// _ <summary> Единица измерения продажи/проведения документа у оператора _ </summary>
    public string Unit = string.Empty;
    /// _ <summary> Кол-во по электронному учету _ </summary>
    public double Quantity;
    /// _ <summary> Учесть на существующей ячейке _ </summary>
    public double OnSlots;
    /// _ <summary> Подписанное кол-во _ </summary>
    public double SignedQuantity;
    /// _ <summary> Доступно для продажи/проведения документа _ </summary>
    public double Available;
    /// _ <summary> Текущая резервация _ </summary>
    public double Reserved;
    /// _ <summary> Количество уже проведенных строк по данному товару _ </summary>
    public int Completed;
    /// _ <summary> Штрих-код товара(основной) _ </summary>
    public OfferingCode Barcode;
    /// _ <summary> Доступные коды товаров _ </summary>
    public List<OfferingCode> Barcodes;
  }
  /// _ <summary> Промежуточный класс для избежания неграмотного использования _ </summary>
  public class AccountingData
  {
    /// _ <summary> Товар _ </summary>
    public AccountingOffering Offering;
    /// _ <summary> Свободные ячейки _ </summary>
    public List<Slot> Slots;
  }
}
