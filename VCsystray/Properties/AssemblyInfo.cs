using System.Runtime.CompilerServices;

// The notification server's stand-in implements the tray's notification interface; the updater
// shares the tray's process helpers.
[assembly: InternalsVisibleTo("VAIOGate")]
[assembly: InternalsVisibleTo("TordeZa")]
