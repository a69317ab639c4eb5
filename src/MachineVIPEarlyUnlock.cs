public static class MachineVIPEarlyUnlock {
    // VIP level from which machines open before their unlock level.
    public static int vipLevelRequired = 3;
}
