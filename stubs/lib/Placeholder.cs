namespace Stubs { }
