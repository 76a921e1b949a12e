/// <summary>
/// Commands available on the screen.
/// </summary>
interface IScreenCommands
{
    /// <summary>
    /// The command numbers carry no meaning here.
    /// </summary>
    void RunCommand01();
    void RunCommand02();
    void RunCommand03();
    void RunCommand04();
    void RunCommand05();
    void RunCommand06();
    void RunCommand07();
    void RunCommand08();
    void RunCommand09();
    void RunCommand10();
    void RunCommand11();
    void RunCommand12();
    void RunCommand13();
    void RunCommand14();
    void RunCommand15();
    void RunCommand16();
    void RunCommand17();
    void RunCommand18();
    void RunCommand19();
    void RunCommand20();
}

/// <summary>
/// Commands available on the printer.
/// </summary>
interface IPrinterCommands
{
    /// <summary>
    /// Printer commands continue the numbering from 21.
    /// </summary>
    void RunCommand21();
    void RunCommand22();
    void RunCommand23();
    void RunCommand24();
    void RunCommand25();
    void RunCommand26();
    void RunCommand27();
    void RunCommand28();
}
