/*
 * Declares three numeric code sets for document causals, document kinds and name kinds. Each
 * member has an explicit value, so reordering members keeps the numbers. The two document enums
 * share many names but not numbers: Fattura is 4 in TTipoCausale and 5 in TTipoDoc. Casting a
 * value from one enum to the other therefore does not keep the member.
 */
namespace Apollo
{
  public enum TTipoCausale
  {
    DDT_Mandati                  = 1 ,// in questo tipo confluiscono tutti i tipi con c_num nelle causali
    OrdineAcquisto               = 2 ,
    OrdineVendita                = 3 ,
    Fattura                      = 4 ,
    PackingList                  = 5 ,
    NC                           = 6 ,
    RapportoLavoro               = 7 ,
    DDTProvvisorio               = 8 ,
    RicevutaFiscale              = 9 ,
    Preventivo                   = 10,
    System = 100

  };

  /// <summary>
  /// The numbering goes from NCProvvisoria = 9 straight to DDTProvvisorio = 11, so no member has
  /// the value 10.
  /// </summary>
  public enum TTipoDoc
  {
    DDT                          = 1 ,// in questo tipo confluiscono tutti i tipi con c_num nelle causali
    OrdineAcquisto               = 2 ,
    OrdineVendita                = 3 ,
    Mandato                      = 4 ,
    Fattura                      = 5 ,
    FatturaProvvisoria           = 6 ,
    PackingList                  = 7 ,
    NC                           = 8 ,
    NCProvvisoria                = 9 ,
    DDTProvvisorio               = 11,
    RicevitaFiscale              = 12,
    Preventivo                   = 13,
    System = 100

  };

  /// <summary>
  /// Internal is 0, so it is also the value an unassigned TTipoNome field holds by default.
  /// </summary>
  public enum TTipoNome
  {
    Internal = 0,
    Clienti = 1,
    Fornitori = 2,
    Lavoranti = 3,
    Agenti = 4
  }
}
