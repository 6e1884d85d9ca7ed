// 158's screens built in 113 (RentaZo.MonolingualReview) by path use this part's internal classes (CorpusManipulatorControl: CorpusGUIFilter).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RentaZo.MonolingualReview")]
